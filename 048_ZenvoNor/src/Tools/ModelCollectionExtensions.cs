// The shell's commands were written against the service reference's model, whose collections are
// lists and arrays; the built model (051) hands ModelCollection<T> and IList<T> properties. These
// extensions give the commands the list operations they call on them.
namespace ZenvoNor.Tools
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;

    /// <summary>
    /// List operations of the shell on the model's collections.
    /// </summary>
    internal static class ModelCollectionExtensions
    {
        /// <summary>
        /// Finds the first item that matches.
        /// </summary>
        /// <typeparam name="T">Model type.</typeparam>
        /// <param name="collection">Collection.</param>
        /// <param name="match">Condition.</param>
        /// <returns>The item; default when none matches.</returns>
        internal static T Find<T>(this ModelCollection<T> collection, Predicate<T> match) where T : ModelBase
        {
            foreach (T item in collection)
            {
                if (match(item))
                {
                    return item;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Finds every item that matches.
        /// </summary>
        /// <typeparam name="T">Model type.</typeparam>
        /// <param name="collection">Collection.</param>
        /// <param name="match">Condition.</param>
        /// <returns>The items, in order.</returns>
        internal static List<T> FindAll<T>(this ModelCollection<T> collection, Predicate<T> match) where T : ModelBase
        {
            List<T> found = new List<T>();
            foreach (T item in collection)
            {
                if (match(item))
                {
                    found.Add(item);
                }
            }

            return found;
        }

        /// <summary>
        /// Copies the collection into a list.
        /// </summary>
        /// <typeparam name="T">Model type.</typeparam>
        /// <param name="collection">Collection; null gives null.</param>
        /// <returns>List.</returns>
        internal static List<T> ToList<T>(this ModelCollection<T> collection) where T : ModelBase
        {
            return collection == null ? null : new List<T>(collection);
        }

        /// <summary>
        /// Replaces the items of a model's list property (the model lets its lists be changed,
        /// not replaced).
        /// </summary>
        /// <typeparam name="T">Item type.</typeparam>
        /// <param name="list">List property.</param>
        /// <param name="items">New items; null leaves the list empty.</param>
        internal static void SetItems<T>(this IList<T> list, IEnumerable<T> items)
        {
            List<T> copy = items == null ? new List<T>() : new List<T>(items);
            list.Clear();
            foreach (T item in copy)
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Replaces the entries of a model's dictionary property (the model lets it be changed,
        /// not replaced).
        /// </summary>
        /// <param name="dictionary">Dictionary property.</param>
        /// <param name="items">New entries; null leaves it empty.</param>
        internal static void SetItems(this IDictionary<string, string> dictionary, IDictionary<string, string> items)
        {
            List<KeyValuePair<string, string>> copy = items == null ? new List<KeyValuePair<string, string>>() : new List<KeyValuePair<string, string>>(items);
            dictionary.Clear();
            foreach (KeyValuePair<string, string> item in copy)
            {
                dictionary[item.Key] = item.Value;
            }
        }

    }
}
