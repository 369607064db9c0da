// A position on the grid in whole tiles
public class IntVector3 
{
	public int x;
	public int y;
	public int z;
}
