using System;
using System.Collections.Generic;
using System.Drawing;
using eDocDefinitions;

namespace VeldeRen
{
  /// <summary>
  /// Where the anchors of a zone template were found on a page: the shift of the page against the
  /// template.
  /// </summary>
  public class AnchorFindResult
  {
    public bool Found;
    public int deltaX;
    public int deltaY;
  }

  /// <summary>
  /// Finds anchors and words of the OCR zones in the OCR words of the pages (page.OCRData, in OCR
  /// image pixels).
  /// </summary>
  public class ZoneUtilities
  {
    /// <summary>
    /// Looks for every anchor's sentence (or, failing that, its first word) among the words of the
    /// page; of several places the one nearest to the template's is taken. Found only when every
    /// anchor is found; the shift is the mean of the anchors' shifts against their template
    /// positions (WordsZone).
    /// </summary>
    public AnchorFindResult FindAnchorPosition(PageManager pageManager, List<AnchorData> anchors, int pageIndex)
    {
      AnchorFindResult res = new AnchorFindResult();
      if (anchors == null || anchors.Count == 0 || pageIndex < 0 || pageIndex >= pageManager.PagesCount)
        return res;
      OCRResult ocr = pageManager.Pages[pageIndex].OCRData;
      if (ocr == null || ocr.words == null)
        return res;

      int sumX = 0;
      int sumY = 0;
      foreach (AnchorData anchor in anchors)
      {
        Point? place = FindSentence(ocr.words, anchor);
        if (place == null)
          return res;
        sumX += place.Value.X - anchor.WordsZone.X;
        sumY += place.Value.Y - anchor.WordsZone.Y;
      }
      res.Found = true;
      res.deltaX = (int)Math.Round((double)sumX / anchors.Count);
      res.deltaY = (int)Math.Round((double)sumY / anchors.Count);
      return res;
    }

    /// <summary>
    /// Adds the words of the selected page that lie in rect.
    /// </summary>
    public void GetWordsInRect(PageManager pageManager, Rectangle rect, List<OCRWord> words)
    {
      if (pageManager.SelectedPage < 0)
        return;
      GetWordsInRect(pageManager.Pages[pageManager.SelectedPage], rect, words);
    }

    /// <summary>
    /// Adds the words of the page whose middle lies in rect, in the order of the OCR (lines top
    /// down, words left to right).
    /// </summary>
    public void GetWordsInRect(PageObject page, Rectangle rect, List<OCRWord> words)
    {
      if (page.OCRData == null || page.OCRData.words == null)
        return;
      foreach (OCRWord w in page.OCRData.words)
      {
        float cx = (w.Left + w.Right) / 2;
        float cy = (w.Top + w.Bottom) / 2;
        if (cx >= rect.Left && cx < rect.Right && cy >= rect.Top && cy < rect.Bottom)
          words.Add(w);
      }
    }

    /// <summary>
    /// Whether the recognised text of the page (or, without text, its words) holds text.
    /// </summary>
    public bool PageContainsText(PageObject page, string text)
    {
      if (page.OCRData == null || string.IsNullOrEmpty(text))
        return false;
      if (!string.IsNullOrEmpty(page.OCRData.Text))
        return page.OCRData.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
      if (page.OCRData.words == null)
        return false;
      List<string> parts = new List<string>();
      foreach (OCRWord w in page.OCRData.words)
        parts.Add(w.Text);
      return string.Join(" ", parts.ToArray()).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    /// <summary>
    /// Top left corner of the anchor's words on the page, nearest to the template's, or null.
    /// </summary>
    private static Point? FindSentence(List<OCRWord> words, AnchorData anchor)
    {
      string[] sentence = (anchor.FullSentence ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      if (sentence.Length == 0 && !string.IsNullOrEmpty(anchor.FirstWord))
        sentence = new string[] { anchor.FirstWord };
      Point? best = FindWords(words, sentence, anchor.WordsZone.Location);
      if (best == null && sentence.Length > 1 && !string.IsNullOrEmpty(anchor.FirstWord))
        best = FindWords(words, new string[] { anchor.FirstWord }, anchor.WordsZone.Location);
      return best;
    }

    private static Point? FindWords(List<OCRWord> words, string[] sentence, Point near)
    {
      if (sentence.Length == 0)
        return null;
      Point? best = null;
      double bestDistance = double.MaxValue;
      for (int i = 0; i + sentence.Length <= words.Count; i++)
      {
        float left = float.MaxValue;
        float top = float.MaxValue;
        int k = 0;
        for (; k < sentence.Length; k++)
        {
          OCRWord w = words[i + k];
          if (string.Compare((w.Text ?? "").Trim(), sentence[k], StringComparison.OrdinalIgnoreCase) != 0)
            break;
          left = Math.Min(left, w.Left);
          top = Math.Min(top, w.Top);
        }
        if (k < sentence.Length)
          continue;
        double dx = left - near.X;
        double dy = top - near.Y;
        double distance = dx * dx + dy * dy;
        if (distance < bestDistance)
        {
          bestDistance = distance;
          best = new Point((int)left, (int)top);
        }
      }
      return best;
    }
  }
}
