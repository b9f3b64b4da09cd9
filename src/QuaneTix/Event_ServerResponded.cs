/*
 * Declares an empty EventArgs subclass that adds no fields, so only its type tells events apart.
 */
using System;

namespace QuaneTix
{
    public class Event_ServerResponded : EventArgs
    {
    }
}
