/*
 * Holds board settings fixed at construction; BoardCanvas reads Width and Height as its column and
 * row counts.
 */
namespace FiveStone {
    internal class FiveStoneRule
    {
        public readonly int Width;
        public readonly int Height;
        public readonly int Init;
        public readonly int Del;
        public readonly int EveryCreate;
        public readonly int Colors;

        /// <summary>
        /// Future is the only field the constructor does not set, and it is always 5.
        /// </summary>
        public readonly int Future = 5;

        public FiveStoneRule(int Width, int Height,
                          int Init, int Del, int EveryCreate, int Colors) {
            this.Width = Width;
            this.Height = Height;

            this.Init = Init;
            this.Del = Del;
            this.EveryCreate = EveryCreate;
            this.Colors = Colors;
        }
    }
}
