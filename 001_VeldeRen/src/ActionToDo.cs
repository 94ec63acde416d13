/*
 * Declares the delegate signatures used for conversion results and errors, zone and form events
 * and OCR controls, plus an enum with two choices for a page without a barcode: add it to the
 * previous one or save it separately.
 */
using System;
using System.Collections.Generic;
using eDocDefinitions;

namespace VeldeRen
{
  #region Delegation
  public delegate void ConversionCompleted(object sender, List<ConversionItem> resItems);
  public delegate void ConversionError(object sender, String error);
  /// <summary>
  /// EventBooleanRequest and ZoneChangeToAnchor return bool so the raiser gets an answer back; with
  /// several subscribers, invoking the delegate yields only the last handler's return value.
  /// </summary>
  public delegate bool EventBooleanRequest(object sender); // for actions with pdfzone or pagezone
  public delegate void FormPropertiesEvent(object sender); // formPropertiesRequest
  public delegate void PropertyZoneEvent(PropertyControl sender); // zone added / (in) removed / property changed
  public delegate void ZoneAnchorStateChange(object sender, eDocDefinitions.ZoneStateEnum state);
  public delegate bool ZoneChangeToAnchor(object sender);
  public delegate void OCRControlEvent(System.Windows.Forms.Control sender);

  public enum ActionPageWithoutBarcode
  {
    apwbAddToPrevious,
    apwbSaveSeparately,
  }
  #endregion

}
