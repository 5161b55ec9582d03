/// <summary>
/// A UIPanel under its own type name, with no members or overrides of its own.
/// </summary>
public class TooltipPanel : UIPanel
{
}
