/*
 * Enumerates two placement values for an adorner: Inside and Outside.
 */
namespace VisuNetCC.Controls
{
    public enum AdornerPlacement
    {
        Inside,
        Outside,
    }
}
