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
  /// Finds anchors and words of the OCR zones on the pages. Declared for the zones issue: the
  /// bodies find nothing yet.
  /// </summary>
  public class ZoneUtilities
  {
    public AnchorFindResult FindAnchorPosition(PageManager pageManager, List<AnchorData> anchors, int pageIndex)
    {
      return new AnchorFindResult();
    }

    public void GetWordsInRect(PageManager pageManager, Rectangle rect, List<OCRWord> words)
    {
    }

    public void GetWordsInRect(PageObject page, Rectangle rect, List<OCRWord> words)
    {
    }

    public bool PageContainsText(PageObject page, string text)
    {
      return false;
    }
  }
}
