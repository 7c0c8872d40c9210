/*
 * Extends BasicModel with an integer key and an ItemActionEnum action.
 */
namespace ADS
{
    using System;

    public class BasicWeakModel : BasicModel
    {
        public int Key { get; set; }
        public ItemActionEnum Action { get; set; }
    }
}
