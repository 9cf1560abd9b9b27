/// <summary>
/// Four individually named byte fields, First through Fourth, in order.
/// </summary>
internal struct ByteQuad
{
	public byte First;
	public byte Second;
	public byte Third;
	public byte Fourth;
}
