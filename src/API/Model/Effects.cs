/*
 * Describes the gains and losses a server result can carry. ResultEffect holds a minus and a plus
 * slot for energy, credits, items, XP, points and subscription. GetEffect picks one non-zero slot,
 * copies that slot's display strings and value into its EffectProperties and returns it. Each
 * BaseEffect subclass declares its own name, description, category and units with kind-specific
 * defaults, and prints itself as type, signed value, units and name.
 */
using System;

namespace CYVANO.API.Model
{
	// EffectProperties
	[Serializable]
	public class EffectProperties
	{
		public string name;
		public string description;
		public string category;
		public int amount;
		public string units;

		public EffectProperties( string name, string description, string category, int amount, string units )
		{
			this.name = name;
			this.description = description;
			this.category = category;
			this.amount = amount;
			this.units = units;
		}
	}
	
	[Serializable]
	public class BaseEffect
	{
		public int value;
		public int from;
		public int to;
		public EffectProperties effectProperties;

		public EffectProperties GetEffectProperties()
		{
			return effectProperties;
		}

		/// <summary>
		/// Each overload stores a snapshot of the given effect's strings and value on this instance
		/// and returns the same effect. GetEffect passes the receiver itself, so an effect
		/// describes itself. There is one overload per subclass because the string fields live on
		/// the subclasses.
		/// </summary>
		public CreditsEffect SetEffectProperties( CreditsEffect effect )
		{
			effectProperties = new EffectProperties( effect.name, effect.description, effect.category, effect.value, effect.units );

			return effect;
		}

		public EnergyEffect SetEffectProperties( EnergyEffect effect )
		{
			effectProperties = new EffectProperties( effect.name, effect.description, effect.category, effect.value, effect.units );

			return effect;
		}

		public ItemEffect SetEffectProperties( ItemEffect effect )
		{
			effectProperties = new EffectProperties( effect.name, effect.description, effect.category, effect.value, effect.units );

			return effect;
		}

		public PointsEffect SetEffectProperties( PointsEffect effect )
		{
			effectProperties = new EffectProperties( effect.name, effect.description, effect.category, effect.value, effect.units );

			return effect;
		}

		public SubscriptionEffect SetEffectProperties( SubscriptionEffect effect )
		{
			effectProperties = new EffectProperties( effect.name, effect.description, effect.category, effect.value, effect.units );

			return effect;
		}

		public XpEffect SetEffectProperties( XpEffect effect )
		{
			effectProperties = new EffectProperties( effect.name, effect.description, effect.category, effect.value, effect.units );

			return effect;
		}

		/// <summary>
		/// For example, from 10 to 4 with value 6 gives "CYVANO.API.Model.EnergyEffect: -6 %
		/// (Energy)" once the subclass appends units and name. When from equals to, the sign is
		/// "+".
		/// </summary>
		public override string ToString()
		{
			return GetType() + ": " + (from > to ? "-" : "+") + value + " ";
		}
	}

	[Serializable]
	public class CreditsEffect : BaseEffect
	{
		/// <summary>
		/// These are display defaults; ToString gives e.g. 'CYVANO.API.Model.CreditsEffect: +5
		/// bucks (Bucks)'.
		/// </summary>
		public string name = "Bucks";
		public string description = "Bucks";
		public string category = "bucks";
		public string units = "bucks";

		public override string ToString()
		{
			return base.ToString() + units + " (" + name + ")";
		}
	}

	/// <summary>
	/// Same defaults and format as CreditsEffect, but ResultEffect has no slot of this type and no
	/// SetEffectProperties overload takes it.
	/// </summary>
	[Serializable]
	public class CurrencyEffect : BaseEffect
	{
		public string name = "Bucks";
		public string description = "Bucks";
		public string category = "bucks";
		public string units = "bucks";

		public override string ToString()
		{
			return base.ToString() + units + " (" + name + ")";
		}
	}

	[Serializable]
	public class EnergyEffect : BaseEffect
	{
		public string name = "Energy";
		public string description = "Energy";
		public string category = "energy";
		public string units = "%";

		public override string ToString()
		{
			return base.ToString() + units + " (" + name + ")";
		}
	}

	[Serializable]
	public class ItemEffect : BaseEffect
	{
		/// <summary>
		/// Unlike the other kinds, name, description and category start empty, so an unnamed item's
		/// text ends in '+2 x ()'.
		/// </summary>
		public string id;
		public string name = string.Empty;
		public string description = string.Empty;
		public string category = string.Empty;
		public string units = "x";

		public override string ToString()
		{
			return base.ToString() + units + " (" + name + ")";
		}
	}

	[Serializable]
	public class PointsEffect : BaseEffect
	{
		/// <summary>
		/// The name, not the description, appears in ToString, so points read as '... points
		/// (Leaderboard)'.
		/// </summary>
		public string name = "Leaderboard";
		public string description = "Points";
		public string category = "points";
		public string units = "points";

		public override string ToString()
		{
			return base.ToString() + units + " (" + name + ")";
		}
	}

	[Serializable]
	public class ResultEffect
	{
		public EnergyEffect energyMinus;
		public EnergyEffect energyPlus;
		public CreditsEffect creditsMinus;
		public CreditsEffect creditsPlus;
		public ItemEffect itemMinus;
		public ItemEffect itemPlus;
		public XpEffect xpMinus;
		public XpEffect xpPlus;
		public PointsEffect pointsMinus;
		public PointsEffect pointsPlus;
		public SubscriptionEffect subscriptionMinus;
		public SubscriptionEffect subscriptionPlus;

		/// <summary>
		/// Empty when no slot is non-zero, since GetEffect then returns null.
		/// </summary>
		public override string ToString()
		{
			return GetEffect()?.ToString() ?? string.Empty;
		}

		/// <summary>
		/// Later checks overwrite earlier ones, so with several non-zero slots the last in this
		/// order wins: energyMinus 5 with xpPlus 10 returns xpPlus. Every slot reached refreshes
		/// its own effectProperties, even if it is overwritten later. All twelve slots must be
		/// non-null, as each value is read directly.
		/// </summary>
		public BaseEffect GetEffect()
		{
			BaseEffect effect = null;

			if ( energyMinus.value != 0 )
				effect = energyMinus.SetEffectProperties( energyMinus );
			
			if ( energyPlus.value != 0 )
				effect = energyPlus.SetEffectProperties( energyPlus );

			if ( creditsMinus.value != 0 )
				effect = creditsMinus.SetEffectProperties( creditsMinus );
			
			if ( creditsPlus.value != 0 )
				effect = creditsPlus.SetEffectProperties( creditsPlus );

			if ( itemMinus.value != 0 )
				effect = itemMinus.SetEffectProperties( itemMinus );
			
			if ( itemPlus.value != 0 )
				effect = itemPlus.SetEffectProperties( itemPlus );

			if ( xpMinus.value != 0 )
				effect = xpMinus.SetEffectProperties( xpMinus );
			
			if ( xpPlus.value != 0 )
				effect = xpPlus.SetEffectProperties( xpPlus );

			if ( pointsMinus.value != 0 )
				effect = pointsMinus.SetEffectProperties( pointsMinus );
			
			if ( pointsPlus.value != 0 )
				effect = pointsPlus.SetEffectProperties( pointsPlus );

			if ( subscriptionMinus.value != 0 )
				effect = subscriptionMinus.SetEffectProperties( subscriptionMinus );
			
			if ( subscriptionPlus.value != 0 )
				effect = subscriptionPlus.SetEffectProperties( subscriptionPlus );

			return effect;
		}

		/// <summary>
		/// Any non-zero minus slot makes this true whatever the plus slots hold, so a result can be
		/// negative and positive at once; IsPositive mirrors this for the plus slots.
		/// </summary>
		public bool IsNegative()
		{
			if ( energyMinus.value != 0 ||
			     creditsMinus.value != 0 ||
			     itemMinus.value != 0 ||
			     xpMinus.value != 0 ||
			     pointsMinus.value != 0 ||
			     subscriptionMinus.value != 0 )
				return true;

			return false;
		}

		public bool IsPositive()
		{
			if ( energyPlus.value != 0 ||
			     creditsPlus.value != 0 ||
			     itemPlus.value != 0 ||
			     xpPlus.value != 0 ||
			     pointsPlus.value != 0 ||
			     subscriptionPlus.value != 0 )
				return true;

			return false;
		}
	}

	[Serializable]
	public class SubscriptionEffect : BaseEffect
	{
		public string name = "Subscription";
		public string description = "Subscription";
		public string category = "subscription";
		public string units = "x";

		public override string ToString()
		{
			return base.ToString() + units + " (" + name + ")";
		}
	}

	[Serializable]
	public class XpEffect : BaseEffect
	{
		public string name = "Experience";
		public string description = "XP";
		public string category = "xp";
		public string units = "xp";

		public override string ToString()
		{
			return base.ToString() + units + " (" + name + ")";
		}
	}
}
