/*
 * Lists the document formats a report can be exported to. Excel is its only value.
 */
namespace Torrinia.DTO
{
    public enum TypeDocumentEnum
    {
        Excel
    }
}
