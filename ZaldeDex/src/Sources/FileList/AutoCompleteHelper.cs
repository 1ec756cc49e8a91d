/*
 * Caches one WinForms AutoCompleteStringCollection per KeywordIdentifier in a single private
 * instance, so text boxes can share suggestion lists. Callers push strings in with
 * FillAutoCompleteCollection, which creates the cache entry on first use. Later callers read it
 * back either as the live collection or as a copied string array. Before any fill for an
 * identifier, both getters return null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZaldeDex.Sources.FileList
{
    public class AutoCompleteHelper
    {
        private Dictionary<KeywordIdentifier, AutoCompleteStringCollection> dict;

        private static AutoCompleteHelper defaultInstance = new AutoCompleteHelper();

        /// <summary>
        /// The dictionary capacity is the number of Strict identifiers, but this only sizes it;
        /// entries for any identifier can still be added.
        /// </summary>
        private AutoCompleteHelper()
        {
            var list = Keywords.GetIdentifiersByType(KeywordType.Strict);
            dict = new Dictionary<KeywordIdentifier, AutoCompleteStringCollection>(list.Count);
        }

        public static void FillAutoCompleteCollection(KeywordIdentifier identifier, ICollection<string> col)
        {
            defaultInstance.FillAutocompleteCollection(identifier, col);
        }

        private void FillAutocompleteCollection(KeywordIdentifier identifier, ICollection<string> col)
        {
            AutoCompleteStringCollection acCol;
            if (!dict.TryGetValue(identifier, out acCol))
            {
                acCol = new AutoCompleteStringCollection();
                dict[identifier] = acCol;
            }
            // Refresh is decided by count alone: a source whose strings changed but whose count
            // matches keeps the old entries, while any count difference rebuilds the collection
            // from scratch.
            if (col.Count != acCol.Count)
            {
                acCol.Clear();
                string[] str = new string[col.Count];
                col.CopyTo(str, 0);
                acCol.AddRange(str);
            }
        }

        public static AutoCompleteStringCollection GetAutocompleteCollectionByIdentifier(KeywordIdentifier identifier)
        {
            AutoCompleteStringCollection acCol;
            if (defaultInstance.dict.TryGetValue(identifier, out acCol))
                return acCol;
            return null;
        }

        /// <summary>
        /// Returns a snapshot array, so later fills do not change what the caller already holds.
        /// </summary>
        public static IEnumerable<string> GetAutocompleteStringCollectionByIdentifier(KeywordIdentifier identifier)
        {
            AutoCompleteStringCollection acCol;
            if (defaultInstance.dict.TryGetValue(identifier, out acCol))
            {
                string[] ret = new string[acCol.Count];
                acCol.CopyTo(ret, 0);
                return ret;
            }
            
            return null;
        }
    }
}
