/*
 * Attaches descriptive metadata to methods, with several instances allowed per method, each
 * holding a culture name, a description, per-parameter lists of names, descriptions and usages, a
 * list of constraints and a request type. Every constructor hands its arguments to Initialize,
 * passing null for omitted trailing arrays and defaulting the request type to None. Initialize
 * builds fresh lists, fills gaps for absent descriptions and usages, and turns usage and
 * constraint strings into enum values, falling back to None for anything that cannot be parsed.
 * The properties expose the lists only through read-only wrappers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Description Attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class DescriptionAttribute : Attribute
    {
        /// <summary>
        /// The parameterUsages strings are matched case-insensitively against these names in
        /// Initialize; a null string or one that matches no name is stored as None.
        /// </summary>
        public enum Usage
        {
            None,
            Target,
            TargetSupplement,
            Option
        }

        /// <summary>
        /// The constraints strings are matched against these names in the same case-insensitive
        /// way, also falling back to None.
        /// </summary>
        public enum Constraint
        {
            None,
            VM,
            Physical,
            VMS,
            Machine,
            VMSGroup,
            PhysicalGroup,
            VMGroup,
            Group,
            NoLock,
            ALL
        }


        #region	Private Member

        /// <summary>
        /// All fields are assigned once in Initialize, and no setter changes them afterwards.
        /// </summary>
        private string actionSequenceDescription;
        private string cultureName;
        private List<string> parameterNameList;
        private List<string> parameterDescriptionList;
        private List<Usage> parameterUsageList;
        private List<Constraint> actionSequenceConstraintList;
        private RequestType requestStatus;

        #endregion

        #region	Public Property

        /// <summary>
        /// Get the action sequence.
        /// </summary>
        public string ActionSequenceDescription
        {
            get { return actionSequenceDescription; }
        }

        /// <summary>
        /// Get the culture.
        /// </summary>
        public string CultureName
        {
            get { return cultureName; }
        }

        /// <summary>
        /// Get the parameter name list.
        /// </summary>
        public ReadOnlyCollection<string> ParameterNameList
        {
            get
            {
                // AsReadOnly wraps the private list rather than copying it, so callers can read
                // entries but cannot add or remove them; each get returns a new wrapper.
                return parameterNameList.AsReadOnly();
            }
        }

        /// <summary>
        /// Get the parameter description list.
        /// </summary>
        public ReadOnlyCollection<string> ParameterDescriptionList
        {
            get
            {
                return parameterDescriptionList.AsReadOnly();
            }
        }

        /// <summary>
        /// Get the parameter detail list.
        /// </summary>
        public ReadOnlyCollection<Usage> ParameterUsageList
        {
            get
            {
                return parameterUsageList.AsReadOnly();
            }
        }

        /// <summary>
        /// Get the constraint list on target.
        /// </summary>
        public ReadOnlyCollection<Constraint> ActionSequenceConstraintList
        {
            get
            {
                return actionSequenceConstraintList.AsReadOnly();
            }
        }

        /// <summary>
        /// Get the RequestType information.
        /// </summary>
        public RequestType RequestStatus
        {
            get { return requestStatus; }
        }

        #endregion

        /// <summary>
        /// Unlike the usage and constraint strings, request is parsed case-sensitively and with no
        /// fallback, so a null or unknown name throws out of the constructor.
        /// </summary>
        public DescriptionAttribute(string cultureName, string description, string[] parameterNames, string[] parameterDescriptions, string[] parameterUsages, string[] constraints, string request)
        {
            Initialize(cultureName, description, parameterNames, parameterDescriptions, parameterUsages, constraints,
                            (RequestType)Enum.Parse(typeof(RequestType), request));
        }

        /// <summary>
        /// These shorter overloads default the request type to RequestType.None.
        /// </summary>
        public DescriptionAttribute(string cultureName, string description, string[] parameterNames, string[] parameterDescriptions, string[] parameterUsages, string[] constraints)
        {
            Initialize(cultureName, description, parameterNames, parameterDescriptions, parameterUsages, constraints, RequestType.None);
        }

        public DescriptionAttribute(string cultureName, string description, string[] parameterNames, string[] parameterDescriptions, string[] parameterUsages)
        {
            Initialize(cultureName, description, parameterNames, parameterDescriptions, parameterUsages, null, RequestType.None);
        }

        public DescriptionAttribute(string cultureName, string description, string[] parameterNames, string[] parameterDescriptions)
        {
            Initialize(cultureName, description, parameterNames, parameterDescriptions, null, null, RequestType.None);
        }

        public DescriptionAttribute(string cultureName, string description, string[] parameterNames)
        {
            Initialize(cultureName, description, parameterNames, null, null, null, RequestType.None);
        }

        /// <summary>
        /// 初期処理を行います。
        /// </summary>
        /// <param name="cultureName">カルチャー名</param>
        /// <param name="desc">アクションシーケンス記述</param>
        /// <param name="parameterNames">アクションシーケンス引数名配列</param>
        /// <param name="parameterDescriptions">アクションシーケンス引数記述配列</param>
        /// <param name="parameterUsages">用法配列</param>
        /// <param name="constraints">制約配列</param>
        /// <param name="request">リクエスト区分文字列</param>
        private void Initialize(string cultureName, string desc, string[] parameterNames, string[] parameterDescriptions,
                                string[] parameterUsages, string[] constraints, RequestType request)
        {
            requestStatus = request;

            // The lists are created here, so each attribute instance owns its own collections.
            parameterDescriptionList = new List<string>();
            parameterNameList = new List<string>();
            parameterUsageList = new List<Usage>();
            actionSequenceConstraintList = new List<Constraint>();

            actionSequenceDescription = desc;
            this.cultureName = cultureName;
            // parameterNames must not be null in any overload, because AddRange throws on a null
            // collection before any defaults are applied.
            parameterNameList.AddRange(parameterNames);

            // With no descriptions given, an array of nulls the length of parameterNames stands
            // in, so each name still has a description slot; a supplied array is kept at whatever
            // length it has.
            if (parameterDescriptions == null)
            {
                parameterDescriptions = new string[parameterNames.Length];
            }
            parameterDescriptionList.AddRange(parameterDescriptions);

            // The same padding applies to usages; each null entry then makes Enum.Parse throw
            // ArgumentNullException and becomes Usage.None, so two names with no usages give
            // [None, None].
            if (parameterUsages == null)
            {
                parameterUsages = new string[parameterNames.Length];
            }
            foreach (string parameterUsage in parameterUsages)
            {
                Usage usages = Usage.None;
                try
                {
                    // Matching ignores case, so "target" gives Target, and Enum.Parse also accepts
                    // numeric strings, so "3" gives Option; "bogus" throws ArgumentException and
                    // leaves None, so {"target", "bogus"} yields [Target, None].
                    usages = (Usage)Enum.Parse(typeof(Usage), parameterUsage, true);
                }
                catch (ArgumentNullException)
                {
                }
                catch (ArgumentException)
                {
                }
                parameterUsageList.Add(usages);
            }
            // Without a constraints array the constraint list stays empty; unlike usages, it is
            // not padded with None entries.
            if (constraints == null)
            {
                return;
            }

            foreach (string constraint in constraints)
            {
                Constraint constraints_ = Constraint.None;
                try
                {
                    // Each string adds exactly one entry, so {"vm", "nope"} yields [VM, None] and
                    // keeps positions aligned with the input array.
                    constraints_ = (Constraint)Enum.Parse(typeof(Constraint), constraint, true);
                }
                catch (ArgumentNullException)
                {
                }
                catch (ArgumentException)
                {
                }
                actionSequenceConstraintList.Add(constraints_);
            }
        }

    }
}
