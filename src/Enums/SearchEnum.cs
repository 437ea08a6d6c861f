/*
 * Four search targets as plain enum values carrying no data.
 */
namespace RaltaRo
{
    public enum SearchEnum
    {
        Note,
        Workspace,
        Page,
        Internal
    }
}
