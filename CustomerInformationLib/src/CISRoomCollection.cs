/*
 * A serializable CollectionBase subclass that adds no members of its own.
 */
using System;
using System.Collections;

namespace CustomerInformationLib
{
    [Serializable()]
    public class CISRoomCollection :  System.Collections.CollectionBase
    {
        public CISRoomCollection()
        {
        }
    }

}
