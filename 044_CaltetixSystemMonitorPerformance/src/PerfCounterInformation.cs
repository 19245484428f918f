/*
 * Serializable containers for performance counter descriptions: a resource with a key owns a list
 * of counters, and each counter holds one descriptor (key, name, unit, rollup type, description,
 * inner name) and a list of instance names.
 */
using System;
using System.Collections.Generic;


namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// Top of the hierarchy: a resource and key paired with the counters collected for them.
    /// </summary>
    [Serializable]
    public class PerfCounterInformation
    {
        /// <summary>
        /// PerfCounterInformationコンストラクタ
        /// </summary>
        public PerfCounterInformation()
        {
            // Members start as empty strings and an empty list, so a new object can be read
            // without null checks; the setters accept null, which removes that guarantee.
            this._Resource = string.Empty;
            this._Key = string.Empty;
            this._CounterInfos = new List<CounterInformation>();
        }
 
        private string _Resource;
        
        public string Resource
        {
            get { return this._Resource; }
            set { this._Resource = value; }
        }
 
        private string _Key;
        
        public string Key
        {
            get { return this._Key; }
            set { this._Key = value; }
        }
 
        private List<CounterInformation> _CounterInfos;
        
        public List<CounterInformation> CounterInfos
        {
            get { return this._CounterInfos; }
            // The setter replaces the list object itself, so a caller still holding the previous
            // list no longer sees this object's changes.
            set { this._CounterInfos = value; }
        }
    }
 
    [Serializable]
    public class CounterInformation
    {
        /// <summary>
        /// CounterInformationコンストラクタ
        /// </summary>
        public CounterInformation()
        {
            // Each counter starts with its own blank descriptor and its own empty instance list.
            this._Counter = new CounterInfoObjectReference();
            this._Instances = new List<string>();
        }
 
        private CounterInfoObjectReference _Counter;
        
        public CounterInfoObjectReference Counter
        {
            get { return this._Counter; }
            set { this._Counter = value; }
        }
 
        private List<string> _Instances;
        
        public List<string> Instances
        {
            get { return this._Instances; }
            set { this._Instances = value; }
        }
    }
 
    [Serializable]
    public class CounterInfoObjectReference
    {
        /// <summary>
        /// CounterInfoObjectReferenceコンストラクタ
        /// </summary>
        public CounterInfoObjectReference()
        {
            // All six strings start empty rather than null, so they stay non-null until a setter
            // assigns null.
            this._Key = string.Empty;
            this._Name = string.Empty;
            this._Unit = string.Empty;
            this._RollupType = string.Empty;
            this._Description = string.Empty;
            this._InnerName = string.Empty;
        }
 
        private string _Key;
        
        public string Key
        {
            get { return this._Key; }
            set { this._Key = value; }
        }
 
        private string _Name;
        
        public string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }

        private string _Unit;

        public string Unit
        {
            get { return this._Unit; }
            set { this._Unit = value; }
        }

        private string _RollupType;
        
        public string RollupType
        {
            get { return this._RollupType; }
            set { this._RollupType = value; }
        }
 
        private string _Description;
        
        public string Description
        {
            get { return this._Description; }
            set { this._Description = value; }
        }
 
        private string _InnerName;
        
        public string InnerName
        {
            get { return this._InnerName; }
            set { this._InnerName = value; }
        }
    }
}
