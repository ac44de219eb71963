/// <summary>
/// Holds no fields or behaviour; its only member is an empty public constructor.
/// </summary>
internal class EmptyMarker
{
	public EmptyMarker()
	{
	}
}
