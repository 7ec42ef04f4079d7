namespace GALRENEX.GALRENEX_Event
{
    public enum EVENT { }
}
