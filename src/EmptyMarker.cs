/// <summary>
/// Internal class with no members, state or behaviour.
/// </summary>
internal class EmptyMarker
{
}
