// Stand-in for the DevExpress.Maui.DataForm attributes (DevExpress .NET MAUI) that describe how a data form shows a property.
namespace DevExpress.Maui.DataForm
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DataFormDisplayOptionsAttribute : Attribute
    {
        public string? LabelText { get; set; }
        public string? GroupName { get; set; }
        public string? LabelWidth { get; set; }
        public double LabelMaxWidth { get; set; }
        public string? EditorWidth { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DataFormItemPositionAttribute : Attribute
    {
        public int RowOrder { get; set; }
        public int ItemOrderInRow { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DataFormTextEditorAttribute : Attribute
    {
        public string? InplaceLabelText { get; set; }
        public string? Placeholder { get; set; }
        public DevExpress.Maui.Editors.CharacterCasing CharacterCasing { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DataFormPasswordEditorAttribute : Attribute { }
}
