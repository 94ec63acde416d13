using System.Collections.Generic;

namespace eDocDefinitions
{
    /// <summary>
    /// Информация о конкретной фактуре или билете
    /// </summary>
    public class InvoiceTicket
    {
        /// <summary>
        /// Тип объекта
        /// </summary>
        public InvoiceTicketType InstanceType
        {
            get { return mType; }
            set { mType = value; }
        }
        /// <summary>
        /// Defaults to None until a type is assigned.
        /// </summary>
        private InvoiceTicketType mType = InvoiceTicketType.None;


        public string InvoiceTicketNumber { get; set; }
    }

    public class InvoiceTicketCollection
    {
        public InvoiceTicketCollection()
        {
            // Both lists start empty, but the public setters allow them to be replaced, including
            // with null.
            Invoices = new List<PageObject>();
            Tickets = new List<PageObject>();
        }

        public List<PageObject> Invoices { get; set; }
        public List<PageObject> Tickets { get; set; }
    }
}
