// The start: the host's part of the engine's player.
public static class Program
{
	public static void Main(string[] args)
	{
	}
}
