/*
 * Remembers the activity ids of up to iMaxShortRest recent short rests, ignoring repeats and
 * dropping the oldest first; isShortRest answers whether an id is among them.
 */
using System;
using System.Collections;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    public class ShortRestRegister
    {
        public System.Collections.ArrayList alShortRest = new ArrayList();

        public ShortRestRegister()
        {
        }
        private const int iMaxShortRest = 5;

        public void takeShortRest(UInt64 act)
        {
            // The list is a public field and may have been set to null, so it is recreated on
            // demand.
            if(alShortRest==null) alShortRest=new  System.Collections.ArrayList();

            foreach (object o in alShortRest)
                if ((UInt64)o == act)
                    return;

            alShortRest.Add(act);

            while (alShortRest.Count > iMaxShortRest)
                alShortRest.RemoveAt(0);

        }

        public bool isShortRest(UInt64 act)
        {
            if(alShortRest==null) alShortRest=new  System.Collections.ArrayList();

            foreach (Object o in alShortRest)
                if ((UInt64)o == act)
                    return true;
            return false;
        }
    }
}
