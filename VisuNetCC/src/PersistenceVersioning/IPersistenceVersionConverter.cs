/*
 * Declares a converter that updates a given XML document and returns nothing.
 */
using System.Xml.Linq;

namespace VisuNetCC.PersistenceVersioning
{
    public interface IPersistenceVersionConverter
    {
        void UpdatePersistence(XDocument doc);
    }
}
