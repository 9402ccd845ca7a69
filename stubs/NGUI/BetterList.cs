// Stand-in for NGUI's BetterList<T> (NGUI UI library): a growable list whose buffer and size are open,
// used for the vertex, UV and colour lists a widget fills.
public class BetterList<T>
{
    public T[] buffer;
    public int size;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public void Add(T item)
    {
        if (buffer == null) buffer = new T[32];
        else if (size == buffer.Length) System.Array.Resize(ref buffer, size << 1);
        buffer[size++] = item;
    }
}
