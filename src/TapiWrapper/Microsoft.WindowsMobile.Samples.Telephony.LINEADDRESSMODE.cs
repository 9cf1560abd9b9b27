/*
 * TAPI address modes: select a line by address ID or by dialable address.
 */
namespace TapiWrapper
{
	public enum LINEADDRESSMODE 
	{
		ADDRESSID = 1,
		DIALABLEADDR = 2
	}
}
