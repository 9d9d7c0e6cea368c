/// <summary>
/// Keeps one ReelState per column, each with a value, a state string and an enabled flag, reached
/// by column index. An index outside 0 to Width-1 throws IndexOutOfRangeException. New reels start
/// enabled, but Clear calls each reel's Clear, which also disables it. Clone builds a new matrix
/// and replaces each reel with a copy, so the two matrices share no ReelState.
/// </summary>
public class ReelMatrix
{
    public static readonly string VALUE = "VALUE";

    private ReelState[] mMatrix;

    public ReelMatrix(int columns)
    {
        Matrix = new ReelState[columns];
        for(int i = 0; i < columns; i++)
        {
            Matrix[i] = new ReelState();
        }
    }

    #region Properties

    public int Width
    {
        get { return Matrix.Length; }
    }

    public ReelState[] Matrix
    {
        get { return mMatrix; }
        private set { mMatrix = value; }
    }
    #endregion Properties

    #region Methods

    public void Clear()
    {
        foreach (ReelState state in Matrix)
            state.Clear();
    }

    public int GetValue(int idx)
    {
        return Matrix[idx].Value;
    }

    public void SetValue(int idx, int value)
    {
        Matrix[idx].Value = value;
    }

    public string GetState(int idx)
    {
        return Matrix[idx].State;
    }

    public void SetState(int idx, string state)
    {
        Matrix[idx].State = state;
    }

    public bool GetEnable(int idx)
    {
        return Matrix[idx].Enable;
    }

    public void SetEnable(int idx, bool enabled)
    {
        Matrix[idx].Enable = enabled;
    }

    public ReelMatrix Clone()
    {
        ReelMatrix mat = new ReelMatrix(Width);

        for (int i = 0; i < Width; i++)
        {
            mat.Matrix[i] = Matrix[i].Clone();
        }

        return mat;
    }
    #endregion Methods
}
