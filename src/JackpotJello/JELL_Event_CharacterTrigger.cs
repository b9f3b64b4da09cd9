using System;

namespace LordeLix.JackpotJello
{
    /// <summary>
    /// _location is the place the idle character has moved to.
    /// </summary>
    public class JELL_Event_CharacterTrigger : EventArgs
    {
        public int _location;

        public JELL_Event_CharacterTrigger(int location)
        {
            _location = location;
        }
    }
}
