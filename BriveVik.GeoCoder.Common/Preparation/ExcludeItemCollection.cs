using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.GeoCoder.Common.Preparation
{
    /// <summary>
    /// Typed list over CollectionBase. Only the exact ExcludeItem type passes OnValidate; null and
    /// subclasses throw.
    /// </summary>
    public class ExcludeItemCollection : CollectionBase, IEnumerable<ExcludeItem>
    {
        /// <summary>
        /// Gibt Adresse nach Index zurück.
        /// </summary>
        public ExcludeItem this[int index]
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException.
            get { return (ExcludeItem)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Hinzufügen einer neuen Adresse.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Add(ExcludeItem value)
        {
            return List.Add(value);
        }

        /// <summary>
        /// Hinzufügen von mehreren Adressen.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public int AddRange(List<ExcludeItem> values)
        {
            // This overload always returns 0, and a List argument binds here instead of the
            // IEnumerable overload.
            int result = 0;
            // No rollback: if an item fails validation, the items added before it remain.
            foreach (ExcludeItem value in values)
            {
                List.Add(value);
            }
            return result;
        }


        /// <summary>
        /// Hinzufügen von mehreren Adressen.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public void AddRange(IEnumerable<ExcludeItem> values)
        {
            // A null sequence throws before anything is added.
            foreach (ExcludeItem value in values)
            {
                List.Add(value);
            }
        }

        /// <summary>
        /// Gibt den in der Auflistung suchenden Index zurück.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int IndexOf(ExcludeItem value)
        {
            // Returns -1 when the item is absent.
            return (List.IndexOf(value));
        }

        /// <summary>
        /// Fügt die angegebene Adresse in die Auflistung an der angegebenen Position ein.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void Insert(int index, ExcludeItem value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// Entfernt die angegebene Adresse aus der Auflistung.
        /// </summary>
        /// <param name="value"></param>
        public void Remove(ExcludeItem value)
        {
            // CollectionBase throws ArgumentException when the item is not present.
            List.Remove(value);
        }

        public bool Contains(ExcludeItem value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Erzeugt einen Kopie der ExcludeItemCollection.
        /// </summary>
        /// <returns>Die Kopie</returns>
        public ExcludeItemCollection Copy()
        {
            // Shallow copy: a new collection with the same ExcludeItem instances.
            ExcludeItemCollection addresses = new ExcludeItemCollection();
            foreach (ExcludeItem address in List)
            {
                addresses.Add(address);
            }
            return addresses;
        }

        protected override void OnInsert(int index, object value)
        {
        }

        protected override void OnRemove(int index, object value)
        {
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
        }

        protected override void OnValidate(object value)
        {
            // Exact type check; a null value throws on GetType.
            if (value.GetType() != typeof(ExcludeItem))
            {
                throw new ArgumentException("value must be of type ExcludeItem.", "value");
            }
        }

        /// <summary>
        /// Hides the non-generic enumerator for typed foreach; modifying the list during
        /// enumeration throws.
        /// </summary>
        public new IEnumerator<ExcludeItem> GetEnumerator()
        {
            foreach (ExcludeItem item in List)
            {
                yield return item;
            }
        }
    }
}
