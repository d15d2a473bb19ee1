public enum Ring
{
    wrongRing = 0,
    wayRing = 1,
    selectRing = 2,
}
