// The decoder of the game's encrypted asset bundles is not written here: an encrypted bundle is refused, not decoded.
public static class AES
{
	public static void Decode(byte[] data, int offset, int length)
	{
		throw new System.NotSupportedException("encrypted asset bundles are not decoded");
	}
}
