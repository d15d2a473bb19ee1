public enum Language
{
    Rus = 0,
    Eng = 1,
    JP = 2,
}
