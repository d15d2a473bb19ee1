public interface Skipable
{
    void Skip();
}
