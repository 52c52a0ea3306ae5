// Stand-in for the UI kit's nine-sliced sprite widget (NGUI UISlicedSprite); a sprite of the sliced type.
public class UISlicedSprite : UISprite
{
	public override Type type
	{
		get { return Type.Sliced; }
		set { }
	}
}
