using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.GeoCoder.Common.Preparation
{
    /// <summary>
    /// Typed list over CollectionBase. OnValidate admits only the exact AddressPreparationItem
    /// type, so derived types and null are rejected.
    /// </summary>
    public class AddressPreparationItemCollection : CollectionBase, IEnumerable<AddressPreparationItem>
    {
        /// <summary>
        /// Gibt Adresse nach Index zurück.
        /// </summary>
        public AddressPreparationItem this[int index]
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException.
            get { return (AddressPreparationItem)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Hinzufügen einer neuen Adresse.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Add(AddressPreparationItem value)
        {
            return List.Add(value);
        }

        /// <summary>
        /// Hinzufügen von mehreren Adressen.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public int AddRange(List<AddressPreparationItem> values)
        {
            // This overload returns 0 whatever the count; a List argument binds here rather than
            // to the IEnumerable overload.
            int result = 0;
            // Items are added one at a time, so if one is rejected, the items before it stay in
            // the list.
            foreach (AddressPreparationItem value in values)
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
        public void AddRange(IEnumerable<AddressPreparationItem> values)
        {
            // A null sequence throws before anything is added.
            foreach (AddressPreparationItem value in values)
            {
                List.Add(value);
            }
        }

        /// <summary>
        /// Gibt den in der Auflistung suchenden Index zurück.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int IndexOf(AddressPreparationItem value)
        {
            // Returns -1 when the item is absent.
            return (List.IndexOf(value));
        }

        /// <summary>
        /// Fügt die angegebene Adresse in die Auflistung an der angegebenen Position ein.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void Insert(int index, AddressPreparationItem value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// Entfernt die angegebene Adresse aus der Auflistung.
        /// </summary>
        /// <param name="value"></param>
        public void Remove(AddressPreparationItem value)
        {
            // CollectionBase throws ArgumentException when the item is not in the list.
            List.Remove(value);
        }

        public bool Contains(AddressPreparationItem value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Erzeugt einen Kopie der AddressPreparationItemCollection.
        /// </summary>
        /// <returns>Die Kopie</returns>
        public AddressPreparationItemCollection Copy()
        {
            // Shallow copy: a new collection holding the same item instances.
            AddressPreparationItemCollection addresses = new AddressPreparationItemCollection();
            foreach (AddressPreparationItem address in List)
            {
                addresses.Add(address);
            }
            return addresses;
        }

        /// <summary>
        /// Left empty; CollectionBase still calls OnValidate before insert, set and remove.
        /// </summary>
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
            // Exact type comparison; a null value throws on the GetType call.
            if (value.GetType() != typeof(AddressPreparationItem))
            {
                throw new ArgumentException("value must be of type AddressPreparationItem.", "value");
            }
        }

        /// <summary>
        /// Hides the non-generic enumerator so foreach yields typed items; changing the list while
        /// enumerating throws.
        /// </summary>
        public new IEnumerator<AddressPreparationItem> GetEnumerator()
        {
            foreach (AddressPreparationItem item in List)
            {
                yield return item;
            }
        }
    }
}
