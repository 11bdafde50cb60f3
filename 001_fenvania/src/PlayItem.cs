/*
 * Holds one playlist entry: its index, a bgPlayItem, a radio flag and item data.
 */
using System;

namespace fenvania
{
    public class PlayItem                                       //for playlist: play atom
    {
        public int index;
        public bgPlayItem bgItem;
        public Boolean b_radio;
        public ItemData data = new ItemData();
    }

}
