namespace CYVANO.API.Types
{
    /// <summary>
    /// Attack energies; the names are sent to the server and are colour keys.
    /// </summary>
    public enum EnergyType
    {
        unspecified = 0,
        low,
        mid,
        high
    }
}
