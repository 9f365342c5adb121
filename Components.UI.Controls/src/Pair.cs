namespace Components.UI.Controls
{
    /// <summary>Two values kept together; unlike a tuple both can be changed.</summary>
    public class Pair<TFirst, TSecond>
    {
        public Pair()
        {
        }

        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; set; }

        public TSecond Second { get; set; }

        public void Update(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }
    }
}
