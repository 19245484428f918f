/*
 * Tracks a view's lifecycle state, its named child views and a keyed data store. Init, Show, Hide
 * and Destroy each run only from certain states. When they run, they pass the call to every child
 * first and then set their own status. A call made in any other state does nothing and never
 * reaches the children. The legal order is Init, then Show and Hide alternating, then Destroy,
 * after which Init may run again.
 */
namespace WebConsole.Plugins
{
    using System.Collections;
    using System.Collections.Generic;
    using WebConsole.Serialize;
    using log4net;

    /// <summary>
    /// Model of view.
    /// </summary>
    public class DefaultView : IView
    {
        #region MyRegion

        private string url;
        private string actionUrl;
        /// <summary>
        /// Views hands out this dictionary itself, so children added through it take part in every
        /// later lifecycle call.
        /// </summary>
        private Dictionary<string, IView> views = new Dictionary<string, IView>();
        /// <summary>
        /// Destroy clears this store, so anything a subclass put here, such as the tree
        /// DefaultTreeView keeps under TreeModel, is gone until Init runs again.
        /// </summary>
        private Hashtable viewData = new Hashtable();

        /// <summary>
        /// Gets or sets url.
        /// </summary>
        /// <value>View url.</value>
        public string Url 
        {
            get
            {
                return this.url;
            }

            set
            {
                this.url = value;
            }
        }

        /// <summary>
        /// Gets or sets the action URL.
        /// </summary>
        /// <value>The action URL.</value>
        public string ActionUrl 
        {
            get
            {
                return this.actionUrl;
            }

            set
            {
                this.actionUrl = value;
            }
        }

        /// <summary>
        /// Gets views.
        /// </summary>
        /// <value>Inner view dictionary.</value>
        public IDictionary<string, IView> Views 
        {
            get
            {
                return this.views;
            }
        }

        /// <summary>
        /// Gets or sets the indexer.
        /// </summary>
        /// <value>The value of the object.</value>
        public object this[object key] 
        {
            get
            {
                // A missing key gives null, just like a key stored with a null value; a null key
                // throws from Hashtable.
                if (!this.viewData.ContainsKey(key))
                {
                    return null;
                }
                else
                {
                    return this.viewData[key];
                }
            }

            set
            {
                // Adds or overwrites, so setting a key twice keeps only the last value.
                if (!this.viewData.ContainsKey(key))
                {
                    this.viewData.Add(key, value);
                }
                else
                {
                    this.viewData[key] = value;
                }
            }
        }

        /// <summary>
        /// Holds the enum's zero value until the first transition and changes only inside the
        /// lifecycle methods.
        /// </summary>
        private PerspectiveStatus status;

        /// <summary>
        /// Gets status.
        /// </summary>
        /// <value>Status of view.</value>
        public PerspectiveStatus Status
        {
            get
            {
                return this.status;
            }
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        public virtual void Init()
        {
            // Example: after Destroy the status is Destroy, so Init runs on the children again; a
            // second Init while the view is shown is ignored.
            if (this.status == PerspectiveStatus.Default
                || this.status == PerspectiveStatus.Destroy)
            {
                if (this.Views.Values != null
                && this.Views.Values.Count > 0)
                {
                    foreach (IView view in this.Views.Values)
                    {
                        view.Init();
                    }
                }

                this.status = PerspectiveStatus.Init;
            }
        }

        /// <summary>
        /// Shows the content.
        /// </summary>
        public virtual void Show()
        {
            // Show called before Init leaves the view and its children untouched, because the
            // status has not yet moved to Init.
            if (this.status == PerspectiveStatus.Init
                || this.status == PerspectiveStatus.Hide)
            {
                if (this.Views.Values != null
                && this.Views.Values.Count > 0)
                {
                    foreach (IView view in this.Views.Values)
                    {
                        view.Show();
                    }
                }

                this.status = PerspectiveStatus.Show;
            }
        }

        /// <summary>
        /// Hiddens the content.
        /// </summary>
        public virtual void Hide()
        {
            if (this.status == PerspectiveStatus.Show)
            {
                if (this.Views.Values != null
                && this.Views.Values.Count > 0)
                {
                    foreach (IView view in this.Views.Values)
                    {
                        view.Hide();
                    }
                }

                this.status = PerspectiveStatus.Hide;
            }
        }

        /// <summary>
        /// Destroys this instance.
        /// </summary>
        public virtual void Destroy()
        {
            // Destroy proceeds from Init, Show or Hide; a view that was never started or is
            // already destroyed returns here, so two Destroy calls in a row reach the children
            // only once.
            if (this.status == PerspectiveStatus.Default
                || this.status == PerspectiveStatus.Destroy)
            {
                return;
            }

            this.viewData.Clear();
            if (this.Views.Values != null
                && this.Views.Values.Count > 0)
            {
                foreach (IView view in this.Views.Values)
                {
                    view.Destroy();
                }
            }

            this.status = PerspectiveStatus.Destroy;
        }
        #endregion
    }
}
