/*
 * A distinct UiControl type for GroupBox elements, adding nothing to the base.
 */
namespace Configuration.Generator.Shared.XmlModels.UiControls
{
    public class GroupBox : UiControl
    {
    }
}
