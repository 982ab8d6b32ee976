/// <summary>
/// Pair of ints; the one-argument constructor sets both to it.
/// </summary>
public class intM {
    public int Min;
    public int Max;

    public intM(int a) {
        Min = Max = a;
    }
    public intM(int a, int b) {
        Min = a;
        Max = b;
    }
}
