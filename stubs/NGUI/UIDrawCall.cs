// Stand-in for the UI kit's draw call (NGUI UIDrawCall); only its clipping kinds, nothing is drawn.
public class UIDrawCall
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}
}
