namespace System
{
    public static class BooleanExtensions
    {
        public static void IfElse(this bool value, Action ifTrue, Action ifFalse)
        {
            if (value)
            {
                ifTrue();
            }
            else
            {
                ifFalse();
            }
        }
    }
}
