namespace Components.UI.Switcher
{
    /// <summary>
    /// Binding source (an ObjectDataProvider's object) for column names: a path such as
    /// "ColumnList[ddr1].CustomLongName" follows renames live.
    /// </summary>
    public class ColumnListSource
    {
        public ColumnList ColumnList => ColumnList.GetColumnList();
    }
}
