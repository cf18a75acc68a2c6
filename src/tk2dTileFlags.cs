/// <summary>
/// Flip and rotate bits (1&lt;&lt;24, 1&lt;&lt;25, 1&lt;&lt;26), combinable with bitwise OR.
/// </summary>
[System.Flags]
public enum tk2dTileFlags
{
	None=0,
	FlipX=16777216,
	FlipY=33554432,
	Rot90=67108864,
}
