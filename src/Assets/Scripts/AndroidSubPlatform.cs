/// <summary>
/// Four Android sub-platform values, numbered 0 to 3 in the order listed.
/// </summary>
public enum AndroidSubPlatform
{
	GooglePlay,
	SamsungGalaxyApps,
	Amazon,
	AmazonUnderground
}
