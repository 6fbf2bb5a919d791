/// <summary>
/// Stores a set of wall sides plus one value per side slot; None or combined sides give index -1,
/// which throws.
/// </summary>
public class WallData<T>
{
    public Wall.Dir Walls;
    public T[] UserData = new T[4];

    public void SetUserData(Wall.Dir wall, T userData)
    {
        UserData[Wall.DirToIndex(wall)] = userData;
    }
}
