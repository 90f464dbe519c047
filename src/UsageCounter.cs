/// <summary>
/// Counts Use calls minus Unuse calls; used is true only while that count is positive.
/// </summary>
public class UsageCounter
{
    private int m_count = 0;
    public void Use()
    {
        ++m_count;
    }

    public void Unuse()
    {
        --m_count;
    }

    public bool used
    {
        get { return m_count > 0; }
    }
}
