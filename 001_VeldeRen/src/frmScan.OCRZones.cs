/*
 * Runs zonal OCR on scanned pages, both automatically and through an interactive zone editor.
 * LoadOCRZoneTemplate puts a template XML document into the shared ZonalOCRTemlateDef, from a
 * local folder or from the server. ReadTemplateXML turns that document's FIELD nodes into a list
 * of ZonalOCRElement. The automatic path first OCRs pages that have no OCR data. It then shifts
 * each zone by the offset of the found anchor, reads the words inside it and writes the text into
 * the page's property collection. The interactive path opens a properties window and lays
 * OCRZoneControls over the picture, linking each zone to a PropertyControl by internal name. When
 * that window closes, its values are copied onto the selected page and the zones are removed.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.IO.Compression;
using System.Windows.Forms;
using NTwain;
using LorlevoPDFOCRZ;
using System.Collections.Generic;
using eDocDefinitions;
using LorlevoWIAHelper;
using CRMSPSHelper;
using LorlevoServerUtilities;
namespace VeldeRen
{
	public partial class frmScan : System.Windows.Forms.Form
	{
		private void LoadOCRZoneTemplate(ZoneTemplateSource source, string templateName, string templateFileName, string templatePath = null)
		{
			// The early return skips reloading only when source, name and file name all match the
			// loaded template, its document was loaded, and no explicit folder is given; passing a
			// folder always forces a fresh load from disk.
			if (string.IsNullOrEmpty(templatePath) && source == ZonalOCRTemlateDef.Source && templateName == ZonalOCRTemlateDef.TemplateName && templateFileName == ZonalOCRTemlateDef.TemplateFileName
				&& ZonalOCRTemlateDef.CurrentZOCRTemplate?.DocumentElement != null) return;
			
			// The definition is updated before loading, so a failed load leaves the new names with
			// an empty document. The DocumentElement check above then makes the next identical
			// call load again.
			ZonalOCRTemlateDef.TemplateFileName = templateFileName;
			ZonalOCRTemlateDef.TemplateName = templateName;
			ZonalOCRTemlateDef.Source = source;
			ZonalOCRTemlateDef.CurrentZOCRTemplate = new XmlDocument();
            
		    if (source == ZoneTemplateSource.UserSettings)
		    {
				string templateFile;
				
				// Without an explicit folder, local templates are looked up in a "Lorlevo OCR
				// Templates" folder under the user's roaming application data.
				if (string.IsNullOrEmpty(templatePath))
					templateFile = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lorlevo OCR Templates"), templateFileName);
				else
	                templateFile = Path.Combine(templatePath, templateFileName);
	            	
		        // A missing file raises ApplicationException after the shared definition was
		        // already reset, so the caller must handle it.
		        if ( ! File.Exists(templateFile))
				{
					throw new ApplicationException("Template does not exist");
				}
		        ZonalOCRTemlateDef.CurrentZOCRTemplate.Load(templateFile);
            }
		    else
		    {
                // Lets the UI repaint before the blocking server request.
                Application.DoEvents();
				SPSHelper s = new SPSHelper();
				// For any source other than UserSettings, the template is fetched by file name
				// from the site in SPData and replaces the empty document created above.
				ZonalOCRTemlateDef.CurrentZOCRTemplate = s.ServerTemplateByFileName(SPData.SiteURL, templateFileName, globalSettings.UseFormsAuthentication);

		    }
		}
		
		
		
		/// <summary>
		/// Shows the wait form and parses the template once. It OCRs, in a single batch, only the
		/// pages that lack OCR data, then applies the template to every page index. Any exception
		/// is reported in a message box, and the finally block hides the wait form on every exit.
		/// </summary>
		private void AutoApplyOCRZoneTemplateToAllPages(bool readFromSeparatorsOnly)
		{
            if (frmOCR == null)
                frmOCR = new frmWaitOCR();
		    frmOCR.Show();
		    Application.DoEvents();
		    try
		    {
			    // One parsed list serves all pages, because AutoApplyOCRZoneTemplate restores
			    // every coordinate it shifts.
			    var templateData = ReadTemplateXML();
			    List<PageObject> Pages = new List<PageObject>();
			    for (var i = 0; i < pageManager.PagesCount; i++)
			    {
					
					if (pageManager.Pages[i].OCRData == null)
						Pages.Add(pageManager.Pages[i]);
			    }
				if (Pages.Count > 0)
				{
					string result = pageManager.OCRPages(Pages, OcrType.OCRTypeHybridWIA, globalSettings.OCRLanguageWL1, globalSettings.OCRLanguageWL2);
					// OCRPages reports success with the exact string "OK"; any other text is shown
					// as the error and no zones are applied.
					if (result != "OK")
					{
						MessageBox.Show("OCR failed: " + result, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						// Returning here still runs the finally block, so the wait form is hidden.
						return;
					}
				}
			    
			    // Every index is passed on; in separator mode the per-page method itself filters
			    // out pages that are not cover pages.
			    for (var i = 0; i < pageManager.PagesCount; i++)
					AutoApplyOCRZoneTemplate(i, templateData, readFromSeparatorsOnly);
		    }
		    catch (Exception ex)
		    {
                MessageBox.Show("Process failed: " + ex.Message, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		    }
		    finally
		    {
		     	frmOCR.Hide();   
		    }
        }

		/// <summary>
		/// Both non-CRM branches return SharePoint, so a form with neither CRM nor SharePoint data
		/// also targets SharePoint.
		/// </summary>
		private PropertyDestination GetPropertyDestination()
		{
			if (CRMSourceData != null)
				return PropertyDestination.pdCRM;
			else if (SPData != null)
				return PropertyDestination.pdSharePoint;
			else
				return PropertyDestination.pdSharePoint;
		}
		
		/// <summary>
		/// In separator mode, zones are read from a cover page and written to the page right after
		/// it. Example: for pages [cover, doc, doc], index 0 reads page 0 and fills page 1, while
		/// indexes 1 and 2 return at once. In normal mode, each page is read and filled itself.
		/// </summary>
		private void AutoApplyOCRZoneTemplate(int iPageIndex, List<ZonalOCRElement> templateData, bool readFromSeparatorsOnly)
		{
			var page = pageManager.Pages[iPageIndex];
			PageObject pageForZones = null;
			
			if (readFromSeparatorsOnly)
			{
				if (page.Separator != SeparatorState.CoverPage) return;
				// The last page has no following page, so a cover page there is skipped rather
				// than indexing past the end.
				if (iPageIndex == pageManager.PagesCount - 1) return;
				pageForZones = pageManager.Pages[iPageIndex + 1];
				// Of two cover pages in a row, the first one is skipped.
				if (pageForZones.Separator == SeparatorState.CoverPage) return;
			}
			
			// A null list is parsed from the shared template document.
			if (templateData == null)
				templateData = ReadTemplateXML();
			
			
			List<AnchorData> zonalData = new List<AnchorData>();
			
			for (var j = 0; j < templateData.Count; j++)
			{
				if (templateData[j].AData != null)
				{
					zonalData.Add(templateData[j].AData);
				}
			}
			
			ZoneUtilities zu = new ZoneUtilities();

			AnchorFindResult res = zu.FindAnchorPosition(pageManager, zonalData, iPageIndex);

			// When the template defines anchors and none are found on the page, the page is left
			// untouched rather than read at unshifted positions.
			if (zonalData.Count > 0 && ! res.Found)
				return;
			
			var destination = GetPropertyDestination();
			
			for (var j = 0; j < templateData.Count; j++)
			{
				var e = templateData[j];
				// Anchor and mixed fields only locate the page offset; their values are never
				// written to the page.
				if (e.AData != null)
					continue;
				
				if (res.Found)
				{
					// Example: OcrX 100 with deltaX 15 reads at 115. The lines after saving
					// subtract the delta again, so the shared templateData returns to 100 for the
					// next page.
					e.OcrX += res.deltaX;
					e.OcrY += res.deltaY;
				}
				// Overwrites e.PropertyValue with the text read from the zone. An empty result is
				// skipped by SaveOCRPropertyToPage, so the page's earlier value for that property
				// stays.
				GetOCRZoneData(page, e);

				if (readFromSeparatorsOnly)
					SaveOCRPropertyToPage(pageForZones, destination, e);
				else
					SaveOCRPropertyToPage(page, destination, e);
				
				if (res.Found)
				{
					e.OcrX -= res.deltaX;
					e.OcrY -= res.deltaY;
				}
			}
		}

		/// <summary>
		/// Anchor fields and empty values are ignored. Otherwise a property with the same display
		/// name is replaced at its position, or a new one is appended.
		/// </summary>
		private void SaveOCRPropertyToPage(PageObject page, PropertyDestination propDestination, ZonalOCRElement elm)
		{
			if (elm.ZoneState != ZoneStateEnum.ZoneStateAnchor && !string.IsNullOrEmpty(elm.PropertyValue))
			{
				ExternalProperty externalProperty = new ExternalProperty();
				externalProperty.Destination = propDestination;
				externalProperty.Name = elm.PropertyDisplayName;
				externalProperty.PropType = elm.PropertyType;
				
				// Dates are parsed with the configured input format in the invariant culture and
				// rewritten with the output format. elm.PropertyValue itself is changed, not only
				// the copy that is stored.
				if (elm.PropertyType == PropertyType.ptDate)
				{
					try
					{
						var o = DateTime.ParseExact(elm.PropertyValue, this.globalSettings.DateOCRFormatInput, System.Globalization.CultureInfo.InvariantCulture);
						elm.PropertyValue = o.ToString(globalSettings.DateOCRFormatOutput);
					}
					catch { }
				}
				
				externalProperty.Value = elm.PropertyValue;
				externalProperty.InnerName = elm.PropertyInnerName;
				
				List<ExternalProperty> props = page.PropertiesCollection.Properties;
				bool found = false;
				
				// Properties are matched by display name, not inner name; only the first match is
				// replaced.
				for (int k = 0; k < props.Count; k ++)
				{
					if (props[k].Name == elm.PropertyDisplayName)
					{
						props[k] = externalProperty;
						found = true;
						break;
					}
				}
				if (!found)
					page.PropertiesCollection.Properties.Add(externalProperty);
        	}
        }
		
		/// <summary>
		/// Expects a TEMPLATE root with PROPERTIES/FIELD children and yields one element per FIELD
		/// in document order. ZONESTATE, DISPLAYNAME, INNERNAME, X, Y, WIDTH and HEIGHT must exist;
		/// a missing node throws NullReferenceException and non-numeric coordinates throw
		/// FormatException.
		/// </summary>
		private List<ZonalOCRElement> ReadTemplateXML()
		{
			List<ZonalOCRElement> zonalData = new List<ZonalOCRElement>();
		    
			XmlDocument templateDocOCR = ZonalOCRTemlateDef.CurrentZOCRTemplate;
			XmlNode xmlTemplate = templateDocOCR.SelectSingleNode("TEMPLATE");
			XmlNodeList ocrTemplateFields = xmlTemplate.SelectNodes("PROPERTIES/FIELD");
			
			foreach (XmlNode oneField in ocrTemplateFields)
			{
				ZonalOCRElement ocrOut = new ZonalOCRElement();
				zonalData.Add(ocrOut);
				
				// Any ZONESTATE text other than ANCHOR or MIXED, including an empty one, becomes a
				// normal zone.
				switch (oneField.SelectSingleNode("ZONESTATE").InnerText)
				{
					case "ANCHOR":
						ocrOut.ZoneState = ZoneStateEnum.ZoneStateAnchor;
						break;
					case "MIXED":
						ocrOut.ZoneState = ZoneStateEnum.ZoneStateMixed;
						break;
					default:
						ocrOut.ZoneState = ZoneStateEnum.ZoneStateNormal;
						break;
				}
				
				// Anchor and mixed fields also need the ANCHOR_* and WORD_* nodes. Their AData is
				// what makes callers treat them as anchors.
				if ((ocrOut.ZoneState == ZoneStateEnum.ZoneStateAnchor) ||
				    (ocrOut.ZoneState == ZoneStateEnum.ZoneStateMixed))
				{
					AnchorData anchorData = new AnchorData();
					
					anchorData.Name = oneField.SelectSingleNode("INNERNAME").InnerText;
					anchorData.FirstWord = oneField.SelectSingleNode("ANCHOR_FIRST_WORD").InnerText;
					anchorData.DeltaX = Convert.ToInt32(oneField.SelectSingleNode("ANCHOR_DELTA_X").InnerText);
					anchorData.DeltaY = Convert.ToInt32(oneField.SelectSingleNode("ANCHOR_DELTA_Y").InnerText);
					anchorData.FullSentence = oneField.SelectSingleNode("ANCHOR_TEXT").InnerText;
					anchorData.WordsZone = new Rectangle(
						Convert.ToInt32(oneField.SelectSingleNode("WORD_X").InnerText),
						Convert.ToInt32(oneField.SelectSingleNode("WORD_Y").InnerText),
				    	Convert.ToInt32(oneField.SelectSingleNode("WORD_WIDTH").InnerText),
				    	Convert.ToInt32(oneField.SelectSingleNode("WORD_HEIGHT").InnerText));

					ocrOut.AData = anchorData;
					// Anchor text doubles as the value, so the interactive editor shows it in the
					// property control.
					ocrOut.PropertyValue = oneField.SelectSingleNode("ANCHOR_TEXT").InnerText;
					
				}

				// VALUETYPE is optional; when it is absent, PropertyType keeps the ZonalOCRElement
				// default. Unknown values become string.
				if (oneField.SelectSingleNode("VALUETYPE") != null)
				{
                    switch (oneField.SelectSingleNode("VALUETYPE").InnerText)
                    {
                    case "NUM":
                        ocrOut.PropertyType = PropertyType.ptNumber;
						break;
					case "DATE":
						ocrOut.PropertyType = PropertyType.ptDate;
                        break;
                    case "URL":
                        ocrOut.PropertyType = PropertyType.ptURL;
                        break;
                    default:
                        ocrOut.PropertyType = PropertyType.ptString;
                        break;
                    }
				}
				
				ocrOut.PropertyDisplayName = oneField.SelectSingleNode("DISPLAYNAME").InnerText;
				ocrOut.PropertyInnerName = oneField.SelectSingleNode("INNERNAME").InnerText;
				// These coordinates are in OCR image pixels, matched against OCR words and scaled
				// by the OCR image width when drawn.
				ocrOut.OcrX = Convert.ToInt32(oneField.SelectSingleNode("X").InnerText);
				ocrOut.OcrY = Convert.ToInt32(oneField.SelectSingleNode("Y").InnerText);
				ocrOut.OcrWidth = Convert.ToInt32(oneField.SelectSingleNode("WIDTH").InnerText);
				ocrOut.OcrHeight = Convert.ToInt32(oneField.SelectSingleNode("HEIGHT").InnerText);				
			}
			return zonalData;
		}
		
		/// <summary>
		/// Needs the properties window open and an image in mainPicture. Every field, anchors
		/// included, gets a property control and a zone control placed over the selected page.
		/// </summary>
		private void LoadCurrentOCRZoneTemplate()
		{
			ZoneUtilities zu = new ZoneUtilities();
			LorlevoPDFOCRZ.ImageHelper imgHelper = new LorlevoPDFOCRZ.ImageHelper();
			int ocrWidth = 0;
			
			// Only the OCR image width is read; the using block releases the file straight after.
			using (Image img = Image.FromFile(pageManager.Pages[pageManager.SelectedPage].ImagePathes.OcrImage))
			{
				ocrWidth = img.Width;
			}
			
			List<ZonalOCRElement> zonalData = ReadTemplateXML();
			
			List<AnchorData> anchorData = new List<AnchorData>();
			for (var j = 0; j < zonalData.Count; j++)
			{
				if (zonalData[j].AData != null)
				{
					anchorData.Add(zonalData[j].AData);
				}
			}
			AnchorFindResult res = zu.FindAnchorPosition(pageManager, anchorData, pageManager.SelectedPage);
			
			for (var i = 0; i < zonalData.Count; i++)
			{
				ZonalOCRElement e = zonalData[i];
				// DoEvents keeps the form responsive while the controls are created one by one.
				Application.DoEvents();
				PropertyControl pcNew = frmDocProperties.AddProperty(e.PropertyDisplayName, e.PropertyInnerName, e.PropertyType, e.ZoneState);
				pcNew.ButtonMode = false;
				pcNew.PropertyValue = e.PropertyValue;
				Application.DoEvents();
				// The shift is not undone here, because zonalData is a fresh list made for this
				// call. When anchors are not found, zones are placed at the template positions.
				if (res.Found)
				{
					e.OcrX += res.deltaX;
					e.OcrY += res.deltaY;
				}
				Rectangle r = new Rectangle(e.OcrX, e.OcrY, e.OcrWidth, e.OcrHeight);
				// Scales the rectangle from OCR image width to the width of the displayed image,
				// so the zone sits over the right pixels.
				r = imgHelper.ConvertRectResolution(r, ocrWidth, mainPicture.Image.Width);
				AddOCRZone(r.Left, r.Top, r.Width, r.Height, pcNew);
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Returns false when there are no pages or OCR fails. Only the selected page is OCRed, and
		/// only when it has no OCR data yet.
		/// </summary>
		private bool PreparePageToZoneOCR()
		{
			if (pageManager.PagesCount == 0)
			{
				MessageBox.Show(lngLoadZonePage.Text, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			
			if (pageManager.Pages[pageManager.SelectedPage].OCRData == null)
			{
				if (frmOCR == null)
					frmOCR = new frmWaitOCR();
				frmOCR.Show();
				Application.DoEvents();
				List<PageObject> pages = new List<PageObject>();
				pages.Add(pageManager.Pages[pageManager.SelectedPage]);
				string result = pageManager.OCRPages(pages, OcrType.OCRTypeHybridWIA, globalSettings.OCRLanguageWL1, globalSettings.OCRLanguageWL2);
				// The wait form is hidden before the result is checked, so it closes on both
				// success and failure.
				frmOCR.Hide();
				if (result != "OK")
				{
					MessageBox.Show("OCR failed: " + result, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Returning false vetoes the switch to anchor, so at most three anchors are allowed: with
		/// 2 existing the switch is accepted, with 3 it is refused.
		/// </summary>
		private bool zc_OnZoneChangeToAnchor(object sender)
		{
			return (frmDocProperties.GetAnchorsCount() < 3);
		}
		
		/// <summary>
		/// The zone control and its property control are linked only by internal name; this keeps
		/// their zone states the same.
		/// </summary>
		private void zc_OnChangeAnchorState(object sender, ZoneStateEnum state)
		{
			OCRZoneControl zc = (OCRZoneControl)sender;
			PropertyControl pc = frmDocProperties.GetPropertyByInternalName(zc.PropertyInternalName);
			pc.ZoneState = state;
		}
		
		/// <summary>
		/// An anchor property exists only as a zone, so it is removed along with the zone; any
		/// other property stays in the window and gets ButtonMode back.
		/// </summary>
		private void ZoneOCR_OnDeleted(Control sender)
		{
			PropertyControl pc = frmDocProperties.GetPropertyByInternalName((sender as OCRZoneControl).PropertyInternalName);
			if (pc != null)
			{
				if (pc.ZoneState == ZoneStateEnum.ZoneStateAnchor)
					frmDocProperties.DeletePropertyControl(pc);
				else
					pc.ButtonMode = true;
			}
		}
		
		/// <summary>
		/// rectControlInImageCoords starts as the control's bounds in picture coordinates and is
		/// converted to OCR image coordinates. The caller then gets that converted rectangle back
		/// for its offset calculation. On an exception, the words found so far are returned, and
		/// the rectangle may still be in picture coordinates.
		/// </summary>
		private List<OCRWord> GetOCRZoneWords(OCRZoneControl zc, ref Rectangle rectControlInImageCoords)
		{
			ZoneUtilities zu = new ZoneUtilities();
			List<OCRWord> oCRWords = new List<OCRWord>();

			rectControlInImageCoords = new Rectangle(zc.Left, zc.Top, zc.Width, zc.Height);
			try
			{
				using (Image img = Image.FromFile(pageManager.Pages[pageManager.SelectedPage].ImagePathes.OcrImage))
				{
					LorlevoPDFOCRZ.ImageHelper imgHelper = new LorlevoPDFOCRZ.ImageHelper();
					rectControlInImageCoords = imgHelper.ConvertRectResolution(rectControlInImageCoords, mainPicture.Image.Width, img.Width);
					zu.GetWordsInRect(pageManager, rectControlInImageCoords, oCRWords);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("GetOCRZoneWords: " + ex.Message, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return oCRWords;
		}

		/// <summary>
		/// Unlike the overload above, this takes a rectangle already in OCR coordinates on a given
		/// page and converts nothing.
		/// </summary>
		private List<OCRWord> GetOCRZoneWords(eDocDefinitions.PageObject page, Rectangle rectOCRCoordinates)
		{
			ZoneUtilities zu = new ZoneUtilities();
			List<OCRWord> oCRWords = new List<OCRWord>();

			try
			{
				zu.GetWordsInRect(page, rectOCRCoordinates, oCRWords);
			}
			catch (Exception ex)
			{
				MessageBox.Show("GetOCRZoneWords: " + ex.Message, "eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return oCRWords;
		}

		/// <summary>
		/// Joins the words in the zone with single spaces, skipping blank words until the first
		/// real one. Example: words ["", "Invoice", "42"] give "Invoice 42".
		/// </summary>
		private void GetOCRZoneData(eDocDefinitions.PageObject page, ZonalOCRElement elm)
		{
			Rectangle rect = new Rectangle(elm.OcrX, elm.OcrY, elm.OcrWidth, elm.OcrHeight);
			List<OCRWord> olist = GetOCRZoneWords(page, rect);
			elm.PropertyValue = "";
			foreach (var w in olist)
			{
				if (elm.PropertyValue != "")
					elm.PropertyValue += " ";
				else
				{
					if (w.Text.Trim().Length == 0)
						continue;
				}
				elm.PropertyValue += w.Text;
			}
		}
		
		/// <summary>
		/// Builds anchor data from the words under a zone control. FirstWord is the first non-blank
		/// word and FullSentence is the joined text. WordsZone is the bounding box of the words in
		/// OCR coordinates. The deltas give the offset of WordsZone from the zone's top-left
		/// corner: a zone at (200,300) with words spanning (210,305)-(400,330) gives WordsZone
		/// (210,305,190,25), DeltaX 10 and DeltaY 5.
		/// </summary>
		private AnchorData GetOCRZoneData(OCRZoneControl zc)
		{
			AnchorData az = new AnchorData();

			// -100 marks a bound that is not yet set; with no words, WordsZone stays
			// (-100,-100,0,0).
			int minX = -100;
			int minY = -100;
			int maxX = -100;
			int maxY = -100;
			Rectangle rectControlInImageCoords = Rectangle.Empty;

			List<OCRWord> olist = GetOCRZoneWords(zc, ref rectControlInImageCoords);

			foreach (var w in olist)
			{
				if (az.FullSentence != "")
					az.FullSentence += " ";
				else
				{
					// Leading blank words are skipped before the bounding-box update below, so
					// they do not widen the box.
					if (w.Text.Trim().Length == 0)
						continue;
					az.FirstWord = w.Text;
				}
				az.FullSentence += w.Text;


				if ((minX == -100) || (w.Left < minX)) minX = Convert.ToInt32(w.Left);
				if ((minY == -100) || (w.Top < minY)) minY = Convert.ToInt32(w.Top);
				if ((maxX == -100) || (w.Right > maxX)) maxX = Convert.ToInt32(w.Right);
				if ((maxY == -100) || (w.Bottom > maxY)) maxY = Convert.ToInt32(w.Bottom);
			}

			az.WordsZone = new Rectangle(minX, minY, maxX - minX, maxY - minY);
			az.DeltaX = az.WordsZone.Left - rectControlInImageCoords.Left;
			az.DeltaY = az.WordsZone.Top - rectControlInImageCoords.Top;
			return az;
		}
		
		private void zc_OnReadClick(Control sender)
		{
			// Clicks are ignored while the properties window is closed or hidden.
			if (frmDocProperties == null || ! frmDocProperties.Visible) return;
			OCRZoneControl zc = (sender as OCRZoneControl);
			PropertyControl pc = frmDocProperties.GetPropertyByInternalName(zc.PropertyInternalName);
			// The captured anchor data is kept on the linked property control.
			pc.OCRZoneData = GetOCRZoneData(zc);
		}

		/// <summary>
		/// When SaveProperties is set, each control's value is written to the selected page through
		/// SaveOCRPropertyToPage, which skips anchors and empty values. The window reference is
		/// then cleared, zones removed and ribbon buttons disabled.
		/// </summary>
		private void frmDocProperties_OnPropertiesFormClosing(object sender)
		{
			PropertyDestination dest = GetPropertyDestination();
			if (frmDocProperties.SaveProperties == true)
			{
				List<PropertyControl> props = frmDocProperties.GetAllProperties();
				foreach(var p in props)
				{
					ZonalOCRElement elm = new ZonalOCRElement();
					elm.ZoneState = p.ZoneState;
					elm.PropertyDisplayName = p.PropertyName;
					elm.PropertyInnerName = p.PropertyInternalName;
					elm.PropertyType = p.PropertyValueType;
					elm.PropertyValue = p.PropertyValue;
					SaveOCRPropertyToPage(pageManager.Pages[pageManager.SelectedPage], dest, elm);
				}
			}
			// Clearing the field makes zc_OnReadClick and SetDocPropertiesPosition treat the
			// window as gone.
			frmDocProperties = null;

			// Removing from Controls shifts later indexes, so the loop runs backwards.
			for (int i = (mainPicture.Controls.Count - 1); i >= 0; i --)
			{
				Control c = mainPicture.Controls[i];
				if (c is OCRZoneControl)
				{
					(c as OCRZoneControl).RemoveButtonControl();
					mainPicture.Controls.Remove(c);
				}
			}
			ribBtnSaveAsOCRTemplate5.Enabled = false;
            ribBtnSaveOCRTemplate5.Enabled = false;
            ribBtnOCRExpandProperties5.Enabled = false;
            ribBtnOCRAnchor5.Enabled = false;
			// Refreshes the page icons, because page properties may have changed above.
			pageManager.SetPropertiesIcons();
		}
		/// <summary>
		/// Returns a separate list, so callers can remove controls from mainPicture while iterating
		/// it.
		/// </summary>
		private List<OCRZoneControl> GetOCRZoneControls()
		{
			List<OCRZoneControl> oCRZones = new List<OCRZoneControl>();
			foreach (Control c in mainPicture.Controls)
			{
				if (c is OCRZoneControl)
					oCRZones.Add((OCRZoneControl)c);
			}
			return oCRZones;
		}
		
		private void frmDocProperties_OnDeletePropertyZone(PropertyControl sender)
		{
			OCRZoneControl ozc = null;
			// Only the first zone with a matching internal name is removed.
			List<OCRZoneControl> ozcs = GetOCRZoneControls();
			foreach (OCRZoneControl c in ozcs)
			{
				if (c.PropertyInternalName == sender.PropertyInternalName)
				{
					ozc = c;
					break;
				}
			}
			if (ozc != null)
			{
				ozc.RemoveButtonControl();
				mainPicture.Controls.Remove(ozc);
			}
			
			// An anchor has no meaning without its zone, so its property control is deleted too.
			if (sender.ZoneState == ZoneStateEnum.ZoneStateAnchor)
				frmDocProperties.DeletePropertyControl(sender);
		}
		
		private void frmDocProperties_OnAddPropertyZone(PropertyControl sender)
		{
			AddOCRZone(-1, -1, sender);
		}

        private void frmScan_LocationChanged(object sender, EventArgs e)
        {
            SetDocPropertiesPosition();
        }

        /// <summary>
        /// Docks the properties window 10 pixels right of this form and aligns their tops; when
        /// this form is maximized, the window is minimized instead.
        /// </summary>
        private void SetDocPropertiesPosition()
        {
            if (frmDocProperties != null)
            {
                if (this.WindowState == FormWindowState.Maximized)
                {
                    frmDocProperties.WindowState = FormWindowState.Minimized;
                }
                else
                {
                    frmDocProperties.WindowState = this.WindowState;
                    frmDocProperties.Left = this.Left + this.Width + 10;
                    frmDocProperties.Top = this.Top;
                }
            }
        }

		/// <summary>
		/// Any open window is closed first, and the selected page is OCRed if needed. Returns
		/// false, without opening a window, when that preparation fails.
		/// </summary>
		private bool OpenNewDocPropertiesWindow()
		{
			CloseDocProperties();
			if (PreparePageToZoneOCR() == false)
				return false;

			frmDocProperties = new frmProperties();
			frmDocProperties.Height = this.Height;
			frmDocProperties.OnAddPropertyZone += frmDocProperties_OnAddPropertyZone;
			frmDocProperties.OnDeletePropertyZone += frmDocProperties_OnDeletePropertyZone;
			frmDocProperties.OnPropertiesFormClosing += frmDocProperties_OnPropertiesFormClosing;
			// The window's trial flag follows the product license type.
			frmDocProperties.TrialVersion = (globalSettings.Product.LicenseType == LorlevoLicType.wltTrial);
			frmDocProperties.WaitVisible = true;
			frmDocProperties.Show();
            SetDocPropertiesPosition();
            this.LocationChanged += frmScan_LocationChanged;
			Application.DoEvents();
			return true;
		}
		
		/// <summary>
		/// Fills a new properties window with field definitions. These come from CRM for every
		/// source except zpSharePoint (the current entity, or "common" without CRM data), or from
		/// the SharePoint list in SPData.
		/// </summary>
		private void ribBtnOCRTemplates_Click(object sender, EventArgs e)
		{
			if (OpenNewDocPropertiesWindow() == false)
				return;

			ribBtnOCRExpandProperties5.Enabled = false;

			XmlDocument docFields = null;

			switch (PropertiesSource)
			{
				default:
					CRMHelper cRMHelper = new CRMHelper();
					string entityName;
					if (CRMSourceData != null)
						entityName = CRMSourceData.entity;
                    else
                        entityName = "common";
                    
                    docFields = cRMHelper.GetOCRFields(entityName, globalSettings.SettingsPath);
					break;
				case ZonalPropertiesSource.zpSharePoint:
					if (SPData != null)
					{
						// An empty ListId closes the window and stops here.
						if (string.IsNullOrEmpty(SPData.ListId))
						{
							MessageBox.Show("Server part of the Scanner Plug-in is outdated. Please download and install latest server part", "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
							frmDocProperties.Close();
							return;
						}
						SPSHelper sPSHelper = new SPSHelper();
						docFields = sPSHelper.GetLibraryFields(
							SPData.SiteURL,
							new Guid(SPData.ListId),
							globalSettings.UseFormsAuthentication,
							CreateSharePointAuthenticationOptions(SPData.SiteURL)
						);
					}
					break;
			}
			if (docFields == null)
				return;
            XmlNode fieldsNode = docFields.SelectSingleNode("FIELDS");
			// The FIELDS document must carry an ERROR node; non-empty text there means the fields
			// could not be fetched.
			string error = fieldsNode.SelectSingleNode("ERROR").InnerText;
			if (!string.IsNullOrEmpty(error))
			{
				MessageBox.Show("Cannot retrieve properties: " + error, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
				frmDocProperties.Close();
			}
			else
			{
                int iMaxProperties = 0;
                
                XmlNodeList fields = fieldsNode.SelectNodes("FIELD");
				foreach (XmlNode f in fields)
				{
					PropertyType pType;
					
					// Only NUM and DATE are recognised here, so a URL field is added as a string.
					switch(f.SelectSingleNode("TYPE").InnerText)
                    {
                    case "NUM":
                        pType = PropertyType.ptNumber;
                        break;
                    case "DATE":
                        pType = PropertyType.ptDate;
                        break;
                    default:
                        pType = PropertyType.ptString;
                        break;
                    }
                    
                    // Trial licenses skip NUM and DATE fields and stop after two properties.
                    // Example: fields [DATE, A, NUM, B, C] add only A and B.
                    if (globalSettings.Product.LicenseType == LorlevoLicType.wltTrial)
                    {
                        if (f.SelectSingleNode("TYPE").InnerText == "NUM")
                            continue;
                        if (f.SelectSingleNode("TYPE").InnerText == "DATE")
                            continue;
                    }

					PropertyControl prop = frmDocProperties.AddProperty(
                        f.SelectSingleNode("TITLE").InnerText,
                        f.SelectSingleNode("INNERNAME").InnerText,
                        pType,
                        ZoneStateEnum.ZoneStateNormal);
                        
                    iMaxProperties += 1;
                    
                    if (
                        (globalSettings.Product.LicenseType == LorlevoLicType.wltTrial) && (iMaxProperties == 2)
                    )
                        break;
				}
				
				frmDocProperties.WaitVisible = false;
                ribBtnSaveAsOCRTemplate5.Enabled = true;
                ribBtnOCRAnchor5.Enabled = true;
            }
		}

		/// <summary>
		/// SaveOCRTemplate returns the saved file name, or "" when nothing was saved. On success
		/// the window remembers the template, so a later plain Save writes again without the
		/// dialog.
		/// </summary>
		private void ribBtnSaveOCRTemplate_Click(object sender, EventArgs e)
		{
			string templateName = frmDocProperties.TemplateName;
			string templateFileName = frmDocProperties.TemplateFileName;
            string templateComments = frmDocProperties.TemplateComments;
            string docPrefix = frmDocProperties.TemplateDocPrefix;
            ZoneTemplateSource tSource = frmDocProperties.TemplateSource;
            
            // Save As always asks for template details; plain Save asks only when the template has
            // no file name yet.
            if (
                (sender == ribBtnSaveAsOCRTemplate5) ||
                (string.IsNullOrEmpty(frmDocProperties.TemplateFileName))
               )
			{
				frmZoneTemplates zfrm = new frmZoneTemplates(globalSettings);
				zfrm.PropertiesSource = PropertiesSource;
				zfrm.SPData = SPData;
				zfrm.LoadMode = false;
				zfrm.SetOriginalData(templateName, tSource, templateComments, docPrefix);
				
				// Cancelling the dialog aborts the save and keeps the window's template identity
				// as it was.
				if (zfrm.ShowDialog(this) != DialogResult.OK)
					return;
				
                templateName = zfrm.SelectedTemplate;
                tSource = zfrm.SelectedSource;
                templateComments = zfrm.SelectedComment;
                docPrefix = zfrm.DocPrefix;
			}
			
			templateFileName = SaveOCRTemplate(templateName, templateComments, docPrefix, tSource, null);
			if (templateFileName != "")
			{
				frmDocProperties.TemplateName = templateName;
				frmDocProperties.TemplateFileName = templateFileName;
				frmDocProperties.TemplateSource = tSource;
				frmDocProperties.TemplateComments = templateComments;
				frmDocProperties.TemplateDocPrefix = docPrefix;
			}
		}
	}
}
