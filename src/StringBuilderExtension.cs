/*
 * Empties a StringBuilder by setting its length to zero and shrinking its capacity to 1.
 */
using System.Text;

public static class StringBuilderExtension
{
	public static void Clear(this StringBuilder stringBuilder)
	{
		stringBuilder.Length = 0;
		stringBuilder.Capacity = 1;
	}
}
