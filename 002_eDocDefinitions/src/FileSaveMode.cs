/*
 * Declares three save modes, numbered 0 to 2 in declaration order.
 */
namespace eDocDefinitions
{
    public enum FileSaveMode { fsTextOnly, fsTextImages, fsImages }
}
