using System;

namespace CYVANO.API.Types
{
    /// <summary>
    /// Which bar of an energy bar shows which energy type.
    /// </summary>
    [Serializable]
    public class EnergyBarRelation
    {
        public EnergyType type;
        public int index;

        public EnergyBarRelation(EnergyType type, int index)
        {
            this.type = type;
            this.index = index;
        }
    }
}
