/*
 * Merges the custom properties read from a machine, a group, the ServerGroup passed as model and a
 * host definition into one set keyed by upper-cased name, and copies properties of chosen types
 * from one element to another. EnumerateModel reads every non-null element in one transaction
 * through the internal Enumerate<T>, and the public Enumerate flattens its result to name-value
 * pairs. Refresh does its deletes and creates in one committed transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.DataAccess {
    /// <summary>
    /// カスタムプロパティの永続化を担当するテータアクセスオブジェクトです
    /// </summary>
    public class CustomProperty : DataAccessBase<ZenvoNor.Model.CustomProperty, ZenvoNor.Model.CustomPropertyCollection> {

        #region task ex. static methods

        public static Dictionary<string, string> Enumerate(ZenvoNor.Model.ServerDefinition host, ZenvoNor.Model.ServerGroup model, ZenvoNor.Model.ServerGroup group, ZenvoNor.Model.Machine machine, CustomPropertyType type) {
            return TryInvoke(delegate() {
                var comparer = System.Globalization.CultureInfo.CurrentCulture;
                var collection = new Dictionary<string, string>();
                // Names come already merged by EnumerateModel, so upper-casing them again with the
                // same culture keeps one entry per key and stores only the value.
                var customs = EnumerateModel(host, model, group, machine, type);
                foreach (var custom in customs) {
                    collection[custom.Name.ToUpper(comparer)] = custom.Value;
                }
                return collection;
            }) as Dictionary<string, string>;
        }

        public static IEnumerable<ZenvoNor.Model.CustomProperty> EnumerateModel(ZenvoNor.Model.ServerDefinition host, ZenvoNor.Model.ServerGroup model, ZenvoNor.Model.ServerGroup group, ZenvoNor.Model.Machine machine, CustomPropertyType type) {
            return TryInvoke(delegate() {
                var comparer = System.Globalization.CultureInfo.CurrentCulture;
                var collection = new Dictionary<string, ZenvoNor.Model.CustomProperty>();
                using (var session = Cmdb.Default.GetTransaction()) {
                    // Sources are applied from most specific to least (machine, group, model,
                    // host), and each overwrites the same upper-cased key. For example, if the
                    // machine has Path=A and the host has PATH=B, the entry under PATH ends up as
                    // the host's B. A null argument is skipped, and with all four null the result
                    // is empty.
                    if (machine != null) {
                        foreach (var custom in Enumerate(session, machine, type)) {
                            collection[custom.Name.ToUpper(comparer)] = custom;
                        }
                    }
                    if (group != null) {
                        foreach (var custom in Enumerate(session, group, type)) {
                            collection[custom.Name.ToUpper(comparer)] = custom;
                        }
                    }
                    if (model != null) {
                        foreach (var custom in Enumerate(session, model, type)) {
                            collection[custom.Name.ToUpper(comparer)] = custom;
                        }
                    }
                    if (host != null) {
                        foreach (var custom in Enumerate(session, host, type)) {
                            collection[custom.Name.ToUpper(comparer)] = custom;
                        }
                    }
                }
                return collection.Values;
            }) as IEnumerable<ZenvoNor.Model.CustomProperty>;
        }

        /// <summary>
        /// The caller's session is reused so that several elements can be read within one
        /// transaction. Lookup is by the element's ElementId.
        /// </summary>
        internal static IEnumerable<ZenvoNor.Model.CustomProperty> Enumerate<T>(Transaction session, T model, CustomPropertyType type) where T : ZenvoNor.Model.ModelBase {
            var dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomProperty>();
            return dao.EnumerateByTarget(model.ElementId, type);
        }

        public static IEnumerable<ZenvoNor.Model.CustomProperty> Refresh<T>(T source, T destination, CustomPropertyType[] types) where T : ZenvoNor.Model.ModelBase {
            return TryInvoke(delegate() {
                using (var session = Cmdb.Default.GetTransaction()) {
                    var dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomProperty>();
                    foreach (var type in types) {
                        dao.DeleteByTarget(destination.ElementId, type);
                    }
                    // The destination's properties are deleted first, per type. ToArray then reads
                    // all source properties before any Create runs, leaving an array that stays
                    // usable after the session is disposed.
                    var customs = types.SelectMany(t => Enumerate(session, source, t)).ToArray();
                    foreach (var custom in customs) {
                        // The source's own objects are reset and retargeted before Create, so the
                        // returned array holds these modified objects.
                        custom.ElementId = Guid.Empty;
                        custom.Identifier = Guid.Empty;
                        custom.TargetId = destination.ElementId;
                        dao.Create(custom);
                    }
                    session.Commit();
                    return customs;
                }
            }) as IEnumerable<ZenvoNor.Model.CustomProperty>;
        }
        #endregion
    }
}
