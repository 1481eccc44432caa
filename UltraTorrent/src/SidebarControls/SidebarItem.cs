namespace UltraTorrent.SidebarControls
{
    /// <summary>
    /// A sidebar filter: its text and the number of torrents in it.
    /// </summary>
    internal class SidebarItem
    {
        #region Properties

        /// <summary>
        /// Text of the filter.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Number of torrents.
        /// </summary>
        public int Num { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// "Description (Num)", e.g. "All (3)".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} ({1})", Description, Num);
        }

        #endregion
    }
}
