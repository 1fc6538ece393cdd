/*
 * A button control that adds no members to its UiControl base.
 */
namespace Configuration.Generator.Shared.XmlModels
{
    public class ButtonModel : UiControl
    {
    }
}
