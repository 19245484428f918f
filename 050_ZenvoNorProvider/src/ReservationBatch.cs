using System;

namespace ZenvoNor
{
    /// <summary>
    /// The providers reserve and release several elements at once: every entry or none.
    /// (The array forms of ZenvoNor.Reservation's TryCreate and Delete that the providers call;
    /// they belong beside the single forms in 039's Reservation.)
    /// </summary>
    public static class ReservationBatch
    {
        /// <summary>Adds every entry; when one is already reserved, removes those added and returns false.</summary>
        public static bool TryCreate(this Reservation table, ZenvoNor.Model.Reservation[] reserves)
        {
            for (int i = 0; i < reserves.Length; i++)
            {
                if (!table.TryCreate(reserves[i]))
                {
                    for (int j = 0; j < i; j++)
                    {
                        table.Delete(reserves[j]);
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>Removes every entry that its owner holds.</summary>
        public static void Delete(this Reservation table, ZenvoNor.Model.Reservation[] reserves)
        {
            foreach (ZenvoNor.Model.Reservation reserve in reserves)
            {
                table.Delete(reserve);
            }
        }
    }
}
