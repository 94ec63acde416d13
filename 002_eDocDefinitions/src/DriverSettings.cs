namespace eDocDefinitions
{
    /// <summary>
    /// Defaults when nothing is set: WIA protocol, gray color, 300 DPI, feeder source, parameters
    /// dialog shown, scanner selection dialog hidden.
    /// </summary>
    public class DriverSettings
    {
        //Дуплекс
        public string Duplex { get; set; }

        /// <summary>
        /// Протокол (только WIA сейчас)
        /// </summary>
        public ScanProtocolType ScanProtocol
        {
            get { return mProtocol; }
            set { mProtocol = value; }
        }

        /// <summary>
        /// The property applies no check, so any enum value assigned is kept as given.
        /// </summary>
        private ScanProtocolType mProtocol = ScanProtocolType.spWIA;

        /// <summary>
        /// Цвет
        /// </summary>
        public ScanColor ColorScheme
        {
            get { return mColor; }
            set { mColor = value; }
        }

        private ScanColor mColor = ScanColor.Gray;

        /// <summary>
        /// Разрешение в DPI
        /// </summary>
        public int Resolution
        {
            get { return mResolution; }
            set { mResolution = value; }
        }

        /// <summary>
        /// No range check here: zero or negative values are stored unchanged.
        /// </summary>
        private int mResolution = 300;
        /// <summary>
        /// Идентификатор сканера
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Источник бумаги
        /// </summary>
        public ScanSource PaperSource
        {
            get { return mPaperSource; }
            set { mPaperSource = value; }
        }
        private ScanSource mPaperSource = ScanSource.ssFeeder;

        /// <summary>
        /// Показывать диалоговое окно настройки
        /// </summary>
        public bool ParametersDialog
        {
            get { return mParametersDialog; }
            set { mParametersDialog = value; }
        }
        private bool mParametersDialog = true;

        /// <summary>
        /// Показывать диалоговое окно выбора сканера
        /// </summary>
        public bool SelectScannnerDialog { get; set; }
    }

}
