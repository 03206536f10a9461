namespace DRARAVAN.AvatarLaserWars2
{
    public enum PromoCodeTypes
    {
        ALW2CollectorsEdition = 0,
        ALW2CollectorsEditionLimited = 1,
        SpiritHoud = 2,
        Spike = 3,
        MJC = 4,
        Daryl84 = 5,
        Slayer = 6,
    }
}
