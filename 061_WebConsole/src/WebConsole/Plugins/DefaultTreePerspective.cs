/*
 * Keeps a perspective's name, title, icon map and keyed views, and moves them through a lifecycle
 * guarded by a status field. Init, Show, Hide and Destroy each check the current status, pass the
 * same call to every view, and then record the new status. A call made from a state it does not
 * accept returns without touching any view. The accepted order is Init from Create or Destroy,
 * Show from Init or Hide, Hide from Show, and Destroy from any other state.
 */
using System.Collections.Generic;

namespace WebConsole.Plugins
{
    public class DefaultTreePerspective : IPerspective
    {
        private string name;

        private string title;

        /// <summary>
        /// Icon and Views return these dictionaries themselves and have no setters, so callers fill
        /// them in place.
        /// </summary>
        private Dictionary<string, string> icon = new Dictionary<string, string>();

        private Dictionary<string, IView> views = new Dictionary<string, IView>();

        private PerspectiveStatus status;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public virtual string Title
        {
            get { return title; }
            set { title = value; }
        }

        public IDictionary<string, string> Icon
        {
            get { return icon; }
        }

        public IDictionary<string, IView> Views
        {
            get { return views; }
        }

        public PerspectiveStatus Status
        {
            get { return status; }
        }

        public virtual void Init()
        {
            // Init runs only from Create or Destroy, so a destroyed perspective can be initialised
            // again, and a second Init in a row does nothing.
            if (status == PerspectiveStatus.Create || status == PerspectiveStatus.Destroy)
            {
                if (Views.Values != null && Views.Values.Count > 0)
                {
                    foreach (IView view in Views.Values)
                    {
                        view.Init();
                    }
                }
                // Status changes only after every view has finished, so a view that throws leaves
                // the perspective in its earlier state.
                status = PerspectiveStatus.Init;
            }
            else
            {
                return;
            }
        }

        public virtual void Show()
        {
            if (status == PerspectiveStatus.Init || status == PerspectiveStatus.Hide)
            {
                if (Views.Values != null && Views.Values.Count > 0)
                {
                    foreach (IView view in Views.Values)
                    {
                        view.Show();
                    }
                }
                status = PerspectiveStatus.Show;
            }
            else
            {
                return;
            }
        }

        public virtual void Hide()
        {
            if (status == PerspectiveStatus.Show)
            {
                if (Views.Values != null && Views.Values.Count > 0)
                {
                    foreach (IView view in Views.Values)
                    {
                        view.Hide();
                    }
                }
                status = PerspectiveStatus.Hide;
            }
            else
            {
                return;
            }
        }

        public virtual void Destroy()
        {
            // Destroy is refused only in Create or Destroy, so it runs from Init, Show or Hide
            // without needing a Hide first.
            if (status == PerspectiveStatus.Create || status == PerspectiveStatus.Destroy)
            {
                return;
            }

            if (Views.Values != null && Views.Values.Count > 0)
            {
                foreach (IView view in Views.Values)
                {
                    view.Destroy();
                }
            }
            status = PerspectiveStatus.Destroy;
        }
    }
}
