namespace eDocDefinitions
{
    /// <summary>
    /// The result of the AI text recognition of one document (content and summary).
    /// </summary>
    public class AIOCRRes
    {
    }
}
