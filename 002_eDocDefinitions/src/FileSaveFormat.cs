namespace eDocDefinitions
{
    /// <summary>
    /// Файлов формат за запис, изисквано от клиента:<br/>
    /// <b>ffText</b> - Изваждането за плосък текст;<br/>
    /// <b>ffRTF</b> - Изваждане за разширен текст;<br/>
    /// <b>ffPDF</b> - Изваждане за PDF файл.
    /// </summary>
    public enum FileSaveFormat { ffText, ffRTF, ffPDF, ffPositions, ffTIF }
}
