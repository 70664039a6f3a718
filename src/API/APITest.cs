/*
 * Runs a sample pass over the remote API when the component starts. Badges and cells are requested
 * independently. A battle is played as a chain of start, three attacks and finalize, and each
 * request is issued only inside the previous one's success callback. Every helper wraps one
 * service call, passes its result through unchanged and logs a labelled message on failure.
 * Responses end up in the three public lists.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;
using CYVANO.API.Model;
using Vector2 = UnityEngine.Vector2;

namespace CYVANO.API
{
	public class APITest : MonoBehaviour {

		public List<MapItemBadge> badges;
		public List<MapItemCell> cells;
		public List<BattleResponse> battleResponses;

		// Use this for initialization
		void Start ()
		{
			GetBadges().Then(badgeCollection =>
			{
				badges = badgeCollection.badges;
			});

			GetCells().Then(cellCollection =>
			{
				cells = cellCollection.cells;
			});

			// Nesting fixes the order the server sees: each step is sent only after the prior
			// response has arrived, so battleResponses fills in request order.
			PostStartBattle().Then(battleResponse1 =>
			{
				battleResponses.Add(battleResponse1);

				PostAttack("low").Then(battleResponse2 =>
				{
					battleResponses.Add(battleResponse2);

					PostAttack("mid").Then(battleResponse3 =>
					{
						battleResponses.Add(battleResponse3);

						PostAttack("high").Then(battleResponse4 =>
						{
							battleResponses.Add(battleResponse4);

							PostFinalizeBattle().Then(battleResponse5 =>
							{
								battleResponses.Add(battleResponse5);
							});
						});
					});
				});
			});
		}
	
		public IPromise<MapItemBadgeCollection> GetBadges ()
		{
			return BadgeService.GetBadges( new Vector2( 136091, 86326))
				.Then<MapItemBadgeCollection>( result => result )
				.Catch( e => Debug.Log( "GET Badges failed :: " + e ));
		}

		public IPromise<MapItemCellCollection> GetCells ()
		{
			// Both points sit 3 units to either side of the point GetBadges uses, e.g. 136091 - 3
			// and 136091 + 3.
			return BadgeService.GetBadges( new Vector2( 136088, 86323), new Vector2( 136094, 86329))
				.Then<MapItemCellCollection>( result => result )
				.Catch( e => Debug.Log( "GET Cells failed :: " + e ));
		}

		public IPromise<BattleResponse> PostStartBattle()
		{
			const string cell = "345.1505375044.dbb3f3274500e71e85303e37b70cded6b10c55d2";

			return BattleService.PostStart( cell )
				.Then<BattleResponse>( result => result )
				.Catch( e => Debug.Log( "POST Battle Start failed :: " + e ));
		}

		public IPromise<BattleResponse> PostFinalizeBattle()
		{
			return BattleService.PostFinalize()
				.Then<BattleResponse>( result => result )
				.Catch( e => Debug.Log( "POST Battle Finalize failed :: " + e ));
		}

		public IPromise<BattleResponse> PostAttack( string type )
		{
			return BattleService.PostAttack( type, 1500, 0.95f )
				.Then<BattleResponse>( result => result )
				.Catch( e => Debug.Log( "POST Battle Attack failed :: " + e ));
		}
	}
}
