/*
 * Maps the Group element to a UiControl subtype with no added members.
 */
namespace Configuration.Generator.Shared.XmlModels.UiControls
{
    public class Group : UiControl
    {
    }
}
