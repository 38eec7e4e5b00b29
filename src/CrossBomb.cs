/// <summary>
/// A cube whose collideMode is set to Not when it wakes.
/// </summary>
public class CrossBomb : Cube
{
    private void Awake()
    {
        collideMode = CollideMode.Not;
    }
}
