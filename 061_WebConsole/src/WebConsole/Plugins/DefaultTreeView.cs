namespace WebConsole.Plugins
{
    using WebConsole.Serialize;

    /// <summary>
    /// Provides a model of Tree view.
    /// </summary>
    public class DefaultTreeView : DefaultView
    {
        #region MyRegion

        /// <summary>
        /// String constant for TreeModel object.
        /// </summary>
        public const string TreeModel = "TreeModel";

        private ITreeNodeProvider treeNodeProvider;

        /// <summary>
        /// Gets or sets tree node provider.
        /// </summary>
        /// <value>A <see cref="ITreeNodeProvider"/>.</value>
        public ITreeNodeProvider TreeNodeProvider
        {
            get
            {
                return this.treeNodeProvider;
            }

            set
            {
                this.treeNodeProvider = value;
            }
        }

        /// <summary>
        /// Override function of Init.
        /// </summary>
        public override void Init()
        {
            // The tree is rebuilt on every Init and stored before base.Init runs, even when the
            // base call does nothing because of the current state.
            TALTANORTree tree = this.TreeNodeProvider.CreateTree();

            this[TreeModel] = tree;

            base.Init();
        }
        #endregion
    }
}
