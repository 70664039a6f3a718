namespace CYVANO.API.Model
{
	/// <summary>
	/// One reward row of the battle result.
	/// </summary>
	public class Reward
	{
		public string name;
		public string description;
		public string category;
		public int amount;
		public string units;

		public Reward( string name, string description, string category, int amount, string units )
		{
			this.name = name;
			this.description = description;
			this.category = category;
			this.amount = amount;
			this.units = units;
		}
	}
}
