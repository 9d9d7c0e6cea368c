/// <summary>
/// A 2D object a layout can place and size; CanSetWidth and CanSetHeight report whether the sizes
/// may be set.
/// </summary>
public interface IDisplayObject2D
{
	float X { get; set; }
	float Y { get; set; }
	bool CanSetWidth { get; }
	float Width { get; set; }
	bool CanSetHeight { get; }
	float Height { get; set; }
	bool Visible { get; set; }
	void Layout(int width, int height);
}
