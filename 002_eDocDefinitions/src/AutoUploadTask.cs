/*
 * Holds a completion flag and a start time, both left for callers to set.
 */
using System;

namespace eDocDefinitions
{
    public class AutoUploadTask
    {
        public Boolean Completed;
        public DateTime StartTime ;
    }
}
