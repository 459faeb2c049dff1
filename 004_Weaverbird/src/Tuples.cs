/// <summary>
/// Plain mutable structs that group four or three values in public fields.
/// </summary>
internal struct Quadruple<T, U, V, W>
{
    public T First;
    public U Second;
    public V Third;
    public W Fourth;
}

internal struct Triple<T, U, V>
{
    public T First;
    public U Second;
    public V Third;
}
