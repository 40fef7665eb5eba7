/*
 * Imports and exports lists of items of any type to a file at a given path.
 */
using System.Collections.Generic;

namespace VisuNetCC.Interfaces
{
    public interface ICredentialFileService
    {
        List<T> ImportItemList<T>(string filePath);

        void ExportItemList<T>(List<T> items, string filePath);
    }
}
