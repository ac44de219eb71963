/// <summary>
/// Lists three video zone kinds; None, declared first, is value zero and the default.
/// </summary>
public enum ADCVideoZoneType
{
	None,
	Interstitial,
	V4VC,
}
