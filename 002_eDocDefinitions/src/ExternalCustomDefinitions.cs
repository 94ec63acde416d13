/*
 * Holds caller-set switches for four UI items and the OCR action with two language strings; every
 * UI item starts visible and both languages empty.
 */
using System;

namespace eDocDefinitions
{
    public class ExternalCustomDefinitions
    {
        public UIItemState UIScan = UIItemState.uiVisible;
        public UIItemState UIOpenFile = UIItemState.uiVisible;
        public UIItemState UISettings = UIItemState.uiVisible;
        public UIItemState UIOCR = UIItemState.uiVisible;

        public ActionItemState ActOCR = ActionItemState.aiDefault;
        public String OCRLanguage1 = "";
        public String OCRLanguage2 = "";
    }
}
