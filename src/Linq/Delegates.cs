namespace Quaratia.Linq
{
    public delegate void AxAction();
}
