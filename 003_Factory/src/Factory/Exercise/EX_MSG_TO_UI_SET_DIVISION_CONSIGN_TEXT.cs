/*
 * Holds only the message ID 104, with no payload builder.
 */
namespace Factory.Exercise
{
    public static class EX_MSG_TO_UI_SET_DIVISION_CONSIGN_TEXT
    {
        public static readonly int ID = 104;
    }
}
