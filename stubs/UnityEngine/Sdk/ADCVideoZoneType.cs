// Stand-in for the ad SDK's video zone type enum that src/ADCVideoZone.cs names (no member of it is used).
public enum ADCVideoZoneType
{
	None
}
