namespace DRARAVAN.AvatarLaserWars2
{
    // Indexes FrontEndScreen.PromoCodes, which is laid out in PromoCodeIds order.
    public enum PromoCodeTypes
    {
        /// <summary>
        /// Each value must equal its PromoCodeIds member, because it is used as the index into that
        /// array.
        /// </summary>
        ALW2CollectorsEdition = PromoCodeIds.UnlockAll,
        ALW2CollectorsEditionLimited = PromoCodeIds.AllGrenades,
        SpiritHoud = PromoCodeIds.Concussion,
        Spike = PromoCodeIds.Flash,
        MJC = PromoCodeIds.ECM,
        Daryl84 = PromoCodeIds.Smoke,
        Slayer = PromoCodeIds.Spawn,
    }
}
