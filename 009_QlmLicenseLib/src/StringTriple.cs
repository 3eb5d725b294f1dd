/*
 * Bundles three strings into one mutable object whose public fields keep the constructor's
 * arguments unchanged.
 */
using System.Security.Cryptography.X509Certificates;

        internal class StringTriple
{
    public string First;
    public string Second;
    public string Third;

    public StringTriple(string first, string second, string third)
    {
        this.First = first;
        this.Second = second;
        this.Third = third;   
    }
}
