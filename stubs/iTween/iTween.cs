// Stands in for iTween: the game only names its EaseType enum, in two Item fields that nothing reads.
public class iTween
{
    public enum EaseType
    {
        easeInOutQuart,
        easeInOutSine
    }
}
