/*
 * Holds a fixed table of 162 text rows that the private constructor builds once, and hands out one
 * shared instance through Instance. Each row is keyed three ways that must line up: its position
 * in Rows, the rowIds member with that value, and the same name in rowNames. Lookups take either a
 * rowIds value or its name as a string, turn it into an int index, and read Rows directly. They
 * never search the rows by their own id strings. When a string lookup fails, the method logs
 * through Unity's Debug.LogError and returns null, so callers have to check the result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Google2u
{
	/// <summary>
	/// Implements IGoogle2uDB. It is sealed and its constructor is private, so the only Messages
	/// object is the one that NestedMessages creates.
	/// </summary>
	public sealed class Messages : IGoogle2uDB
	{
		/// <summary>
		/// Holder type for the single instance. The runtime runs a type's static initializer at
		/// most once, so concurrent first calls to Instance still receive the same Messages object.
		/// </summary>
		class NestedMessages
		{
			/// <summary>
			/// The private constructor stops any code from creating holder objects. Only the static
			/// field of this type is ever used.
			/// </summary>
			private NestedMessages () {}
			/// <summary>
			/// Runs the private Messages constructor, which fills Rows completely before the
			/// reference is stored, so Instance never exposes a half-built table.
			/// </summary>
			internal static readonly Messages instance = new Messages();
		}
		/// <summary>
		/// Every call returns the same object. Any change a caller makes to the public Rows list or
		/// rowNames array is therefore seen by every other caller for the rest of the program.
		/// </summary>
		public static Messages Instance { get { return NestedMessages.instance; } }

		/// <summary>
		/// Holds the rows in the order the constructor adds them. The lookup methods treat a row's
		/// position as its key. Inserting, removing or reordering entries shifts every later row
		/// away from its rowIds value, and lookups then return the wrong row. Index 0 is
		/// ID_TEST_COCO_INTRO and index 161 is ID_CHOUSE2_MIRA_TTYL.
		/// </summary>
		public List<MessagesRow> Rows = new List<MessagesRow>();

      /// <summary>
      /// Lists the row ids as strings, in the same order as Rows and rowIds, so rowNames[i] names
      /// Rows[i]. For example, rowNames[13] is ID_CHOUSE_MIRA_INTRO, which matches
      /// rowIds.ID_CHOUSE_MIRA_INTRO = 13. The lookups below go through rowIds rather than this
      /// array, so editing it does not change what they return.
      /// </summary>
      public string[] rowNames = new string[] {"ID_TEST_COCO_INTRO", "ID_TEST_MIRA_INTRORESPONSE", "ID_TEST_COCO_SERIOUSLY", "ID_TEST_COCO_BUTREALLY", "ID_TEST_MIRA_MONEY", "ID_TEST_MIRA_MONEY2", "ID_TEST_COCO_OHWELL", "ID_TEST_MIRA_RACCOON", "ID_TEST_MIRA_RACCOON2", "ID_TEST_MIRA_RACCOON3", "ID_TEST_COCO_RACCOONFEELING", "ID_TEST_MIRA_YEAH", "ID_TEST_MIRA_YEAH2", "ID_CHOUSE_MIRA_INTRO", "ID_CHOUSE_MIRA_JOKE", "ID_CHOUSE_COCO_RESPONSE", "ID_CHOUSE_COCO_RESPONSE2", "ID_CHOUSE_MIRA_DOT", "ID_CHOUSE_MIRA_ASKAGAIN", "ID_CHOUSE_COCO_HOME", "ID_CHOUSE_MIRA_FLORIDA", "ID_CHOUSE_COCO_YEA", "ID_CHOUSE_COCO_DONUT", "ID_CHOUSE_COCO_SHOWNUP", "ID_CHOUSE_MIRA_YOURHOUSE", "ID_CHOUSE_MIRA_WHY", "ID_CHOUSE_COCO_WORKED", "ID_CHOUSE_COCO_SCOOTER", "ID_CHOUSE_MIRA_IDK", "ID_CHOUSE_MIRA_HANDS", "ID_CHOUSE_COCO_NAP", "ID_CHOUSE_COCO_TOMORROW", "ID_CHOUSE_COCO_FREAK", "ID_INTRO_MIRA_START", "ID_INTRO_MIRA_HOME_SUCKS", "ID_INTRO_COCO_APARTMENT", "ID_INTRO_MIRA_EXPENSIVE", "ID_INTRO_MIRA_GRANDMAS_HOUSE", "ID_INTRO_COCO_MAKING_ME_PAY", "ID_INTRO_COCO_COMPLAIN", "ID_INTRO_MIRA_RUDE", "ID_INTRO_MIRA_RUDE2", "ID_INTRO_MIRA_RUDE3", "ID_INTRO_MIRA_WHY_COCO", "ID_INTRO_COCO_WORK", "ID_INTRO_MIRA_FINE", "ID_DAYOFF_GRANDMA_INTRO", "ID_DAYOFF_MIRA_HI", "ID_DAYOFF_GRANDMA_DAYOFF", "ID_DAYOFF_MIRA_HOT", "ID_DAYOFF_MIRA_SWEATY", "ID_DAYOFF_MIRA_SIGN", "ID_DAYOFF_GRANDMA_STRESSED", "ID_DAYOFF_GRANDMA_WHAT", "ID_DAYOFF_MIRA_SCARED", "ID_DAYOFF_MIRA_COCO", "ID_DAYOFF_GRANDMA_COCO", "ID_DAYOFF_MIRA_COMPLICATED", "ID_DAYOFF_GRANDMA_DEODERANT", "ID_DAYOFF_GRANDMA_LOL", "ID_MOVINGDAY_JB_HEY", "ID_MOVINGDAY_MIRA_GRANDMA", "ID_MOVINGDAY_MIRA_YOU", "ID_MOVINGDAY_JB_NOTHING", "ID_MOVINGDAY_JB_RELAXING", "ID_MOVINGDAY_JB_JOB", "ID_MOVINGDAY_MIRA_SORRY", "ID_MOVINGDAY_JB_SECRET", "ID_MOVINGDAY_MIRA_WHAT", "ID_MOVINGDAY_JB_HOWCOME", "ID_MOVINGDAY_JB_BETTER", "ID_MOVINGDAY_MIRA_UH", "ID_MOVINGDAY_JB_GOODLUCK", "ID_MOVINGDAY_JB_BECAREFUL", "ID_MOVINGDAY_JB_CORRECTION", "ID_GIVINGUP_MIRA_HEY", "ID_GIVINGUP_MIRA_MESSEDUP", "ID_GIVINGUP_MIRA_WORST", "ID_GIVINGUP_MIRA_SORRY", "ID_GIVINGUP_MIRA_SORRY2", "ID_GIVINGUP_MIRA_SCARED", "ID_GIVINGUP_MIRA_LIKEME", "ID_GIVINGUP_MIRA_WEAK", "ID_GIVINGUP_MIRA_FEELS", "ID_GIVINGUP_MIRA_ITSNOTTRUE", "ID_GIVINGUP_MIRA_IMPRESSU", "ID_GIVINGUP_MIRA_COCO", "ID_GIVINGUP_MIRA_MAD1", "ID_GIVINGUP_MIRA_MAD2", "ID_GIVINGUP_MIRA_MAD3", "ID_GIVINGUP_MIRA_MAD4", "ID_GIVINGUP_MIRA_MAD5", "ID_GIVINGUP_MIRA_TEXTME", "ID_GIVINGUP_MIRA_LOL", "ID_GIVINGUP_MIRA_DIE", "ID_GIVINGUP_MIRA_SMARTCOOL", "ID_GIVINGUP_MIRA_BAD", "ID_GIVINGUP_MIRA_WONTFIX", "ID_GIVINGUP_MIRA_SOLOL", "ID_APOLOGY_MIRA_INTRO", "ID_APOLOGY_MIRA_SAY", "ID_APOLOGY_MIRA_MYFAULT", "ID_APOLOGY_MIRA_IDIDNTDOIT", "ID_APOLOGY_MIRA_PROFIT", "ID_APOLOGY_MIRA_DONUTS", "ID_APOLOGY_MIRA_JUSTLIKEUS", "ID_APOLOGY_MIRA_AFFORD", "ID_APOLOGY_MIRA_UMM", "ID_APOLOGY_MIRA_SORRY", "ID_APOLOGY_MIRA_FORGIVEME", "ID_APOLOGYRESPONSE_RANDO", "ID_APOLOGYRESPONSE_THATSGREAT", "ID_APOLOGYRESPONSE_FORGIVE", "ID_APOLOGYRESPONSE_BACK", "ID_APOLOGYRESPONSE_HOLES", "ID_APOLOGYRESPONSE_HOUSE", "ID_APOLOGYRESPONSE2_MIRA", "ID_APOLOGYRESPONSE2_DIDNTTHINK", "ID_APOLOGYRESPONSE2_DONTKNOW", "ID_APOLOGYRESPONSE2_ANYIDEAS", "ID_APOLOGYRESPONSE2_ELLIPSES", "ID_APOLOGYRESPONSE2_FLY", "ID_APOLOGYRESPONSE2_RACCOON", "ID_AIRSHIP_RACCOON_INTRO", "ID_AIRSHIP_RACCOON_SUCC", "ID_AIRSHIP_COYOTE_MESSING", "ID_AIRSHIP_RACCOON_LOOKITUP", "ID_AIRSHIP_COYOTE_RUDE", "ID_AIRSHIP_COYOTE_DISGUSTING", "ID_AIRSHIP_RACCOON_FINE", "ID_AIRSHIP_RACCOON_COCO", "ID_AIRSHIP_RACCOON_DONUTSHOP", "ID_AIRSHIP_RACCOON_OK", "ID_AIRSHIP_COYOTE_WHO", "ID_AIRSHIP_RACCOON_BIG", "ID_AIRSHIP_RACCOON_GLASSES", "ID_AIRSHIP_RACCOON_LIFTS", "ID_AIRSHIP_COYOTE_PLEASESTOP", "ID_AIRSHIP_COYOTE_LEWD", "ID_AIRSHIP_COYOTE_SWIM", "ID_AIRSHIP_COYOTE_BYE", "ID_CHOUSE2_MIRA_MISSEDIT", "ID_CHOUSE2_MIRA_TURTLESHAPED", "ID_CHOUSE2_COCO_LOLDANG", "ID_CHOUSE2_COCO_HOME", "ID_CHOUSE2_MIRA_FLORIDA", "ID_CHOUSE2_COCO_YEAHSUP", "ID_CHOUSE2_MIRA_APP", "ID_CHOUSE2_COCO_FORGOTYES", "ID_CHOUSE2_COCO_SOCOOL", "ID_CHOUSE2_MIRA_WHYY", "ID_CHOUSE2_MIRA_EVERYDAY", "ID_CHOUSE2_COCO_WANTEDTOSEE", "ID_CHOUSE2_COCO_WEIRDHANDS", "ID_CHOUSE2_MIRA_JUSTADONUT", "ID_CHOUSE2_MIRA_COMEOVER", "ID_CHOUSE2_COCO_WEREFINE", "ID_CHOUSE2_MIRA_WANNASKATE", "ID_CHOUSE2_COCO_NAP", "ID_CHOUSE2_COCO_DAYOFF", "ID_CHOUSE2_COCO_TTYL", "ID_CHOUSE2_MIRA_TTYL" };
		
		/// <summary>
		/// Adds one row per rowIds member, in enum order, for 162 rows in total. Each call passes
		/// five strings: the row id, the message text, the literal TRUE or FALSE, a number written
		/// as text, and the id of the following row or string.Empty. The constructor itself only
		/// builds and appends objects. Whatever interpretation these strings receive happens inside
		/// MessagesRow.
		/// </summary>
		private Messages ()
		{
			// In every row added here, the fifth argument is either the id of the row added right
			// after it or string.Empty. The table therefore forms runs of consecutive rows. This
			// row points to ID_TEST_MIRA_INTRORESPONSE at index 1. It is one of only two FALSE
			// rows whose fourth argument is 0, and both open a run; the other is
			// ID_DAYOFF_GRANDMA_INTRO.
			Rows.Add(new MessagesRow("ID_TEST_COCO_INTRO", "You should move out lol", "FALSE", "0", "ID_TEST_MIRA_INTRORESPONSE"));
			// Every TRUE row in the table has 0 as its fourth argument. Only FALSE rows carry
			// other values.
			Rows.Add(new MessagesRow("ID_TEST_MIRA_INTRORESPONSE", "butttt its cheap living w/ my mom...", "TRUE", "0", "ID_TEST_COCO_SERIOUSLY"));
			Rows.Add(new MessagesRow("ID_TEST_COCO_SERIOUSLY", "Hm yea but it sucks right", "FALSE", "3", "ID_TEST_COCO_BUTREALLY"));
			Rows.Add(new MessagesRow("ID_TEST_COCO_BUTREALLY", "How much money have u saved", "FALSE", "2", "ID_TEST_MIRA_MONEY"));
			Rows.Add(new MessagesRow("ID_TEST_MIRA_MONEY", "I have noooo money", "TRUE", "0", "ID_TEST_MIRA_MONEY2"));
			Rows.Add(new MessagesRow("ID_TEST_MIRA_MONEY2", "nothin", "TRUE", "0", "ID_TEST_COCO_OHWELL"));
			// The fourth argument can be fractional and is written with a dot as the decimal
			// separator, as in 3.5 here and 2.2 further down.
			Rows.Add(new MessagesRow("ID_TEST_COCO_OHWELL", "What about the raccoon thing", "FALSE", "3.5", "ID_TEST_MIRA_RACCOON"));
			Rows.Add(new MessagesRow("ID_TEST_MIRA_RACCOON", "ugh maybe", "TRUE", "0", "ID_TEST_MIRA_RACCOON2"));
			Rows.Add(new MessagesRow("ID_TEST_MIRA_RACCOON2", "maybe maybe mabye", "TRUE", "0", "ID_TEST_MIRA_RACCOON3"));
			Rows.Add(new MessagesRow("ID_TEST_MIRA_RACCOON3", "what do u think", "TRUE", "0", "ID_TEST_COCO_RACCOONFEELING"));
			Rows.Add(new MessagesRow("ID_TEST_COCO_RACCOONFEELING", "mmmm.... idk.... but its money", "FALSE", "3", "ID_TEST_MIRA_YEAH"));
			Rows.Add(new MessagesRow("ID_TEST_MIRA_YEAH", "ye$$$$", "TRUE", "0", "ID_TEST_MIRA_YEAH2"));
			// An empty next id closes the first run after 13 rows, indexes 0 to 12. The following
			// row is not linked from this one and starts a new run.
			Rows.Add(new MessagesRow("ID_TEST_MIRA_YEAH2", "ok ill talk to them", "TRUE", "0", string.Empty));
			// The second run covers indexes 13 to 32 and ends at ID_CHOUSE_COCO_FREAK.
			Rows.Add(new MessagesRow("ID_CHOUSE_MIRA_INTRO", "how big would a bird have to be", "TRUE", "0", "ID_CHOUSE_MIRA_JOKE"));
			Rows.Add(new MessagesRow("ID_CHOUSE_MIRA_JOKE", "for u to be scared of it?", "TRUE", "0", "ID_CHOUSE_COCO_RESPONSE"));
			Rows.Add(new MessagesRow("ID_CHOUSE_COCO_RESPONSE", "I'll eat any bird", "FALSE", "3", "ID_CHOUSE_COCO_RESPONSE2"));
			Rows.Add(new MessagesRow("ID_CHOUSE_COCO_RESPONSE2", "lol", "FALSE", "2.2", "ID_CHOUSE_MIRA_DOT"));
			Rows.Add(new MessagesRow("ID_CHOUSE_MIRA_DOT", "......", "TRUE", "0", "ID_CHOUSE_MIRA_ASKAGAIN"));
			Rows.Add(new MessagesRow("ID_CHOUSE_MIRA_ASKAGAIN", "10 feet? wingspan", "TRUE", "0", "ID_CHOUSE_COCO_HOME"));
			Rows.Add(new MessagesRow("ID_CHOUSE_COCO_HOME", "That reminds me of home", "FALSE", "3", "ID_CHOUSE_MIRA_FLORIDA"));
			Rows.Add(new MessagesRow("ID_CHOUSE_MIRA_FLORIDA", "Florida?", "TRUE", "0", "ID_CHOUSE_COCO_YEA"));
			Rows.Add(new MessagesRow("ID_CHOUSE_COCO_YEA", "Yeah", "FALSE", "1", "ID_CHOUSE_COCO_DONUT"));
			Rows.Add(new MessagesRow("ID_CHOUSE_COCO_DONUT", "Oh yeah I ordered a donut from the app!!", "FALSE", "2", "ID_CHOUSE_COCO_SHOWNUP"));
			Rows.Add(new MessagesRow("ID_CHOUSE_COCO_SHOWNUP", "It still hasn't shown up yet...", "FALSE", "1", "ID_CHOUSE_MIRA_YOURHOUSE"));
			Rows.Add(new MessagesRow("ID_CHOUSE_MIRA_YOURHOUSE", "u ordered it to your house?", "TRUE", "0", "ID_CHOUSE_MIRA_WHY"));
			Rows.Add(new MessagesRow("ID_CHOUSE_MIRA_WHY", "why??", "TRUE", "0", "ID_CHOUSE_COCO_WORKED"));
			Rows.Add(new MessagesRow("ID_CHOUSE_COCO_WORKED", "I just wanted to see how it worked", "FALSE", "1.2", "ID_CHOUSE_COCO_SCOOTER"));
			Rows.Add(new MessagesRow("ID_CHOUSE_COCO_SCOOTER", "How do they deliver it, by scooter?", "FALSE", "1", "ID_CHOUSE_MIRA_IDK"));
			Rows.Add(new MessagesRow("ID_CHOUSE_MIRA_IDK", "i donno, actually...", "TRUE", "0", "ID_CHOUSE_MIRA_HANDS"));
			Rows.Add(new MessagesRow("ID_CHOUSE_MIRA_HANDS", "do the raccoon's little hands scare you at all?", "TRUE", "0", "ID_CHOUSE_COCO_NAP"));
			Rows.Add(new MessagesRow("ID_CHOUSE_COCO_NAP", "I was in the middle of a nap dude", "FALSE", "3.3", "ID_CHOUSE_COCO_TOMORROW"));
			Rows.Add(new MessagesRow("ID_CHOUSE_COCO_TOMORROW", "We can talk about it tomorrow", "FALSE", "1", "ID_CHOUSE_COCO_FREAK"));
			Rows.Add(new MessagesRow("ID_CHOUSE_COCO_FREAK", "But yes they freak me out", "FALSE", "4", string.Empty));
			// This run covers indexes 33 to 45, ending at ID_INTRO_MIRA_FINE. It starts on a TRUE
			// row, so its opening fourth argument is 0 because of the TRUE rule, not as a FALSE
			// exception.
			Rows.Add(new MessagesRow("ID_INTRO_MIRA_START", "Can we practice soon??", "TRUE", "0", "ID_INTRO_MIRA_HOME_SUCKS"));
			Rows.Add(new MessagesRow("ID_INTRO_MIRA_HOME_SUCKS", "I can’t play too loud at home. it sucks!!", "TRUE", "0", "ID_INTRO_COCO_APARTMENT"));
			Rows.Add(new MessagesRow("ID_INTRO_COCO_APARTMENT", "Maybe you could… if you actually got an apartment lol.", "FALSE", "2", "ID_INTRO_MIRA_EXPENSIVE"));
			Rows.Add(new MessagesRow("ID_INTRO_MIRA_EXPENSIVE", "IM!! LOOKING!! But it’s so expensive...", "TRUE", "0", "ID_INTRO_MIRA_GRANDMAS_HOUSE"));
			Rows.Add(new MessagesRow("ID_INTRO_MIRA_GRANDMAS_HOUSE", "and Grandma’s house is FREE", "TRUE", "0", "ID_INTRO_COCO_MAKING_ME_PAY"));
			Rows.Add(new MessagesRow("ID_INTRO_COCO_MAKING_ME_PAY", "you’re making *me* pay for it", "FALSE", "3", "ID_INTRO_COCO_COMPLAIN"));
			Rows.Add(new MessagesRow("ID_INTRO_COCO_COMPLAIN", "by listening to you complain lol", "FALSE", "0.6", "ID_INTRO_MIRA_RUDE"));
			Rows.Add(new MessagesRow("ID_INTRO_MIRA_RUDE", "Rude!", "TRUE", "0", "ID_INTRO_MIRA_RUDE2"));
			Rows.Add(new MessagesRow("ID_INTRO_MIRA_RUDE2", "RUDE!", "TRUE", "0", "ID_INTRO_MIRA_RUDE3"));
			Rows.Add(new MessagesRow("ID_INTRO_MIRA_RUDE3", "im dying and you are being rude", "TRUE", "0", "ID_INTRO_MIRA_WHY_COCO"));
			Rows.Add(new MessagesRow("ID_INTRO_MIRA_WHY_COCO", "Why Coco", "TRUE", "0", "ID_INTRO_COCO_WORK"));
			Rows.Add(new MessagesRow("ID_INTRO_COCO_WORK", "Come to work dude. there’s like 100 people lined up", "FALSE", "2", "ID_INTRO_MIRA_FINE"));
			Rows.Add(new MessagesRow("ID_INTRO_MIRA_FINE", "YELP!! FINE!!!!", "TRUE", "0", string.Empty));
			// This run covers indexes 46 to 59. Its opening FALSE row is the second and last FALSE
			// row with 0 as its fourth argument.
			Rows.Add(new MessagesRow("ID_DAYOFF_GRANDMA_INTRO", "Hi Mira! -Grandma", "FALSE", "0", "ID_DAYOFF_MIRA_HI"));
			Rows.Add(new MessagesRow("ID_DAYOFF_MIRA_HI", "hi -mira", "TRUE", "0", "ID_DAYOFF_GRANDMA_DAYOFF"));
			Rows.Add(new MessagesRow("ID_DAYOFF_GRANDMA_DAYOFF", "Enjoying your day off? -Grandma", "FALSE", "4", "ID_DAYOFF_MIRA_HOT"));
			Rows.Add(new MessagesRow("ID_DAYOFF_MIRA_HOT", "its ok its really hot", "TRUE", "0", "ID_DAYOFF_MIRA_SWEATY"));
			Rows.Add(new MessagesRow("ID_DAYOFF_MIRA_SWEATY", "im very sweaty", "TRUE", "0", "ID_DAYOFF_MIRA_SIGN"));
			Rows.Add(new MessagesRow("ID_DAYOFF_MIRA_SIGN", "also you don't have to sign every text message", "TRUE", "0", "ID_DAYOFF_GRANDMA_STRESSED"));
			Rows.Add(new MessagesRow("ID_DAYOFF_GRANDMA_STRESSED", "Is everything ok? You seem stressed -Grandma", "FALSE", "3.5", "ID_DAYOFF_GRANDMA_WHAT"));
			Rows.Add(new MessagesRow("ID_DAYOFF_GRANDMA_WHAT", "What?", "FALSE", "1", "ID_DAYOFF_MIRA_SCARED"));
			Rows.Add(new MessagesRow("ID_DAYOFF_MIRA_SCARED", "uhhhh im just scared about having a conversation with someone", "TRUE", "0", "ID_DAYOFF_MIRA_COCO"));
			Rows.Add(new MessagesRow("ID_DAYOFF_MIRA_COCO", "with coco lol. i know you love him", "TRUE", "0", "ID_DAYOFF_GRANDMA_COCO"));
			Rows.Add(new MessagesRow("ID_DAYOFF_GRANDMA_COCO", "Coco is a perfect boy, Mira. He will understand.", "FALSE", "4", "ID_DAYOFF_MIRA_COMPLICATED"));
			Rows.Add(new MessagesRow("ID_DAYOFF_MIRA_COMPLICATED", "ugh i know but its complicated lol. fine fine...", "TRUE", "0", "ID_DAYOFF_GRANDMA_DEODERANT"));
			Rows.Add(new MessagesRow("ID_DAYOFF_GRANDMA_DEODERANT", "Remember to use deoderant", "FALSE", "5", "ID_DAYOFF_GRANDMA_LOL"));
			Rows.Add(new MessagesRow("ID_DAYOFF_GRANDMA_LOL", "LOL -Grandma", "FALSE", "2", string.Empty));
			// This run covers indexes 60 to 74. It opens with a FALSE row whose fourth argument is
			// 3, unlike the two runs that open on a FALSE row with 0.
			Rows.Add(new MessagesRow("ID_MOVINGDAY_JB_HEY", "Hey what are u up to?", "FALSE", "3", "ID_MOVINGDAY_MIRA_GRANDMA"));
			Rows.Add(new MessagesRow("ID_MOVINGDAY_MIRA_GRANDMA", "About to move my stuff out of my grandmas", "TRUE", "0", "ID_MOVINGDAY_MIRA_YOU"));
			Rows.Add(new MessagesRow("ID_MOVINGDAY_MIRA_YOU", "You?", "TRUE", "0", "ID_MOVINGDAY_JB_NOTHING"));
			Rows.Add(new MessagesRow("ID_MOVINGDAY_JB_NOTHING", "Nothing.", "FALSE", "2", "ID_MOVINGDAY_JB_RELAXING"));
			Rows.Add(new MessagesRow("ID_MOVINGDAY_JB_RELAXING", "Just relaxing. ", "FALSE", "1", "ID_MOVINGDAY_JB_JOB"));
			Rows.Add(new MessagesRow("ID_MOVINGDAY_JB_JOB", "I mean woof. I guess I’m looking for a new job", "FALSE", "3", "ID_MOVINGDAY_MIRA_SORRY"));
			Rows.Add(new MessagesRow("ID_MOVINGDAY_MIRA_SORRY", "Oh yeah… im so sorry about your shop", "TRUE", "0", "ID_MOVINGDAY_JB_SECRET"));
			Rows.Add(new MessagesRow("ID_MOVINGDAY_JB_SECRET", "What’s your secret?", "FALSE", "2.2", "ID_MOVINGDAY_MIRA_WHAT"));
			Rows.Add(new MessagesRow("ID_MOVINGDAY_MIRA_WHAT", "???", "TRUE", "0", "ID_MOVINGDAY_JB_HOWCOME"));
			Rows.Add(new MessagesRow("ID_MOVINGDAY_JB_HOWCOME", "How come everyone is out of business except Donut County?", "FALSE", "3.4", "ID_MOVINGDAY_JB_BETTER"));
			Rows.Add(new MessagesRow("ID_MOVINGDAY_JB_BETTER", "You’re doing better than ever.", "FALSE", "1.4", "ID_MOVINGDAY_MIRA_UH"));
			Rows.Add(new MessagesRow("ID_MOVINGDAY_MIRA_UH", "Uh", "TRUE", "0", "ID_MOVINGDAY_JB_GOODLUCK"));
			Rows.Add(new MessagesRow("ID_MOVINGDAY_JB_GOODLUCK", "Anyway good luck with the move.", "FALSE", "2", "ID_MOVINGDAY_JB_BECAREFUL"));
			Rows.Add(new MessagesRow("ID_MOVINGDAY_JB_BECAREFUL", "And be careful with those raccons", "FALSE", "8", "ID_MOVINGDAY_JB_CORRECTION"));
			// The run ends here at index 74, just before the next run begins at 75.
			Rows.Add(new MessagesRow("ID_MOVINGDAY_JB_CORRECTION", "Raccons*", "FALSE", "1", string.Empty));
			// This run covers indexes 75 to 98 and consists only of TRUE rows, so each of its
			// fourth arguments is 0.
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_HEY", "Hey coco….", "TRUE", "0", "ID_GIVINGUP_MIRA_MESSEDUP"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_MESSEDUP", "I messed up ", "TRUE", "0", "ID_GIVINGUP_MIRA_WORST"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_WORST", "Pretty much the worst i could possibly mess up", "TRUE", "0", "ID_GIVINGUP_MIRA_SORRY"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_SORRY", "Sorry bud", "TRUE", "0", "ID_GIVINGUP_MIRA_SORRY2"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_SORRY2", "Sorry everyone", "TRUE", "0", "ID_GIVINGUP_MIRA_SCARED"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_SCARED", "I was scared to say something", "TRUE", "0", "ID_GIVINGUP_MIRA_LIKEME"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_LIKEME", "Everyone has to like me", "TRUE", "0", "ID_GIVINGUP_MIRA_WEAK"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_WEAK", "I cant show im weak for one second or ill get punched", "TRUE", "0", "ID_GIVINGUP_MIRA_FEELS"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_FEELS", "Thats how it always feels", "TRUE", "0", "ID_GIVINGUP_MIRA_ITSNOTTRUE"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_ITSNOTTRUE", "Its so silly because i know its not true", "TRUE", "0", "ID_GIVINGUP_MIRA_IMPRESSU"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_IMPRESSU", "Why cant we go back to me impressing you", "TRUE", "0", "ID_GIVINGUP_MIRA_COCO"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_COCO", "COCO", "TRUE", "0", "ID_GIVINGUP_MIRA_MAD1"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_MAD1", "You can be mad Please text me back", "TRUE", "0", "ID_GIVINGUP_MIRA_MAD2"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_MAD2", "Be mad at me", "TRUE", "0", "ID_GIVINGUP_MIRA_MAD3"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_MAD3", "Be mad", "TRUE", "0", "ID_GIVINGUP_MIRA_MAD4"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_MAD4", "………..", "TRUE", "0", "ID_GIVINGUP_MIRA_MAD5"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_MAD5", "……", "TRUE", "0", "ID_GIVINGUP_MIRA_TEXTME"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_TEXTME", "youre supposed to text me now", "TRUE", "0", "ID_GIVINGUP_MIRA_LOL"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_LOL", "LOL", "TRUE", "0", "ID_GIVINGUP_MIRA_DIE"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_DIE", "My phone is about to die", "TRUE", "0", "ID_GIVINGUP_MIRA_SMARTCOOL"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_SMARTCOOL", "im going to do something smart and cool now", "TRUE", "0", "ID_GIVINGUP_MIRA_BAD"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_BAD", "Actually its really bad", "TRUE", "0", "ID_GIVINGUP_MIRA_WONTFIX"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_WONTFIX", "It wont fix anything but it might stop the raccoons ", "TRUE", "0", "ID_GIVINGUP_MIRA_SOLOL"));
			Rows.Add(new MessagesRow("ID_GIVINGUP_MIRA_SOLOL", "So. lol.", "TRUE", "0", string.Empty));
			// This run covers indexes 99 to 109 and also consists only of TRUE rows.
			Rows.Add(new MessagesRow("ID_APOLOGY_MIRA_INTRO", "Stop it everyone!!", "TRUE", "0", "ID_APOLOGY_MIRA_SAY"));
			Rows.Add(new MessagesRow("ID_APOLOGY_MIRA_SAY", "I have something to say…", "TRUE", "0", "ID_APOLOGY_MIRA_MYFAULT"));
			Rows.Add(new MessagesRow("ID_APOLOGY_MIRA_MYFAULT", "It’s uh… my fault you’re all down here.", "TRUE", "0", "ID_APOLOGY_MIRA_IDIDNTDOIT"));
			Rows.Add(new MessagesRow("ID_APOLOGY_MIRA_IDIDNTDOIT", "I wasn’t the one who swallowed up your homes", "TRUE", "0", "ID_APOLOGY_MIRA_PROFIT"));
			Rows.Add(new MessagesRow("ID_APOLOGY_MIRA_PROFIT", "but I profited from it. Indirectly.", "TRUE", "0", "ID_APOLOGY_MIRA_DONUTS"));
			Rows.Add(new MessagesRow("ID_APOLOGY_MIRA_DONUTS", "I saw what my donuts were doing and I said nothing.", "TRUE", "0", "ID_APOLOGY_MIRA_JUSTLIKEUS"));
			Rows.Add(new MessagesRow("ID_APOLOGY_MIRA_JUSTLIKEUS", "The raccoons aren’t bad. They’re like us.", "TRUE", "0", "ID_APOLOGY_MIRA_AFFORD"));
			Rows.Add(new MessagesRow("ID_APOLOGY_MIRA_AFFORD", "They want a place to live that they can afford.", "TRUE", "0", "ID_APOLOGY_MIRA_UMM"));
			Rows.Add(new MessagesRow("ID_APOLOGY_MIRA_UMM", "So um… I’m umm", "TRUE", "0", "ID_APOLOGY_MIRA_SORRY"));
			Rows.Add(new MessagesRow("ID_APOLOGY_MIRA_SORRY", "Sorry. I’m sorry. I should have said something.", "TRUE", "0", "ID_APOLOGY_MIRA_FORGIVEME"));
			Rows.Add(new MessagesRow("ID_APOLOGY_MIRA_FORGIVEME", "I hope you will forgive me.", "TRUE", "0", string.Empty));
			// This run covers indexes 110 to 115. It has only FALSE rows, and each one has 2 as
			// its fourth argument.
			Rows.Add(new MessagesRow("ID_APOLOGYRESPONSE_RANDO", "Sure.", "FALSE", "2", "ID_APOLOGYRESPONSE_THATSGREAT"));
			Rows.Add(new MessagesRow("ID_APOLOGYRESPONSE_THATSGREAT", "That’s great.", "FALSE", "2", "ID_APOLOGYRESPONSE_FORGIVE"));
			Rows.Add(new MessagesRow("ID_APOLOGYRESPONSE_FORGIVE", "I forgive you.", "FALSE", "2", "ID_APOLOGYRESPONSE_BACK"));
			Rows.Add(new MessagesRow("ID_APOLOGYRESPONSE_BACK", "Now, can you bring us back?", "FALSE", "2", "ID_APOLOGYRESPONSE_HOLES"));
			Rows.Add(new MessagesRow("ID_APOLOGYRESPONSE_HOLES", "Can you close all the holes?", "FALSE", "2", "ID_APOLOGYRESPONSE_HOUSE"));
			Rows.Add(new MessagesRow("ID_APOLOGYRESPONSE_HOUSE", "Can you un-smash my house?", "FALSE", "2", string.Empty));
			// This run covers indexes 116 to 122 and has only TRUE rows.
			Rows.Add(new MessagesRow("ID_APOLOGYRESPONSE2_MIRA", "So… oh yeah. Um.", "TRUE", "0", "ID_APOLOGYRESPONSE2_DIDNTTHINK"));
			Rows.Add(new MessagesRow("ID_APOLOGYRESPONSE2_DIDNTTHINK", "I didn’t think that far ahead.", "TRUE", "0", "ID_APOLOGYRESPONSE2_DONTKNOW"));
			Rows.Add(new MessagesRow("ID_APOLOGYRESPONSE2_DONTKNOW", "I actually don’t know how to fix things.", "TRUE", "0", "ID_APOLOGYRESPONSE2_ANYIDEAS"));
			Rows.Add(new MessagesRow("ID_APOLOGYRESPONSE2_ANYIDEAS", "Does anyone… have any ideas?", "TRUE", "0", "ID_APOLOGYRESPONSE2_ELLIPSES"));
			Rows.Add(new MessagesRow("ID_APOLOGYRESPONSE2_ELLIPSES", "...", "TRUE", "0", "ID_APOLOGYRESPONSE2_FLY"));
			Rows.Add(new MessagesRow("ID_APOLOGYRESPONSE2_FLY", "Can anyone fly or something?", "TRUE", "0", "ID_APOLOGYRESPONSE2_RACCOON"));
			Rows.Add(new MessagesRow("ID_APOLOGYRESPONSE2_RACCOON", "Raccoon?", "TRUE", "0", string.Empty));
			// This run covers indexes 123 to 140 and mixes stretches of TRUE and FALSE rows, with
			// fractional values such as 1.5, 2.2 and 1.1 on the FALSE ones.
			Rows.Add(new MessagesRow("ID_AIRSHIP_RACCOON_INTRO", "Succulents.", "TRUE", "0", "ID_AIRSHIP_RACCOON_SUCC"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_RACCOON_SUCC", "They’re called succulents.", "TRUE", "0", "ID_AIRSHIP_COYOTE_MESSING"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_COYOTE_MESSING", "Stop messing with me!", "FALSE", "1.5", "ID_AIRSHIP_RACCOON_LOOKITUP"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_RACCOON_LOOKITUP", "Look it up!! Succulents!!", "TRUE", "0", "ID_AIRSHIP_COYOTE_RUDE"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_COYOTE_RUDE", "I will NOT look up a rude word", "FALSE", "2.2", "ID_AIRSHIP_COYOTE_DISGUSTING"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_COYOTE_DISGUSTING", "It’s DISGUSTING.", "FALSE", "1.1", "ID_AIRSHIP_RACCOON_FINE"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_RACCOON_FINE", "Fine… anyway", "TRUE", "0", "ID_AIRSHIP_RACCOON_COCO"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_RACCOON_COCO", "We got a delivery for Coco", "TRUE", "0", "ID_AIRSHIP_RACCOON_DONUTSHOP"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_RACCOON_DONUTSHOP", "That’s the guy at the Donut Shop right?", "TRUE", "0", "ID_AIRSHIP_RACCOON_OK"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_RACCOON_OK", "Is that OK? Does he know?", "TRUE", "0", "ID_AIRSHIP_COYOTE_WHO"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_COYOTE_WHO", "Coco? Who?", "FALSE", "3", "ID_AIRSHIP_RACCOON_BIG"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_RACCOON_BIG", "He’s like… big… muscles", "TRUE", "0", "ID_AIRSHIP_RACCOON_GLASSES"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_RACCOON_GLASSES", "Glasses. Looks like a young dad.", "TRUE", "0", "ID_AIRSHIP_RACCOON_LIFTS"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_RACCOON_LIFTS", "He lifts stuff, really tight shirt", "TRUE", "0", "ID_AIRSHIP_COYOTE_PLEASESTOP"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_COYOTE_PLEASESTOP", "Please stop", "FALSE", "2.3", "ID_AIRSHIP_COYOTE_LEWD"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_COYOTE_LEWD", "This is lewd", "FALSE", "1.7", "ID_AIRSHIP_COYOTE_SWIM"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_COYOTE_SWIM", "I’m going for a swim", "FALSE", "2.8", "ID_AIRSHIP_COYOTE_BYE"));
			Rows.Add(new MessagesRow("ID_AIRSHIP_COYOTE_BYE", "BYE", "FALSE", "1", string.Empty));
			// This is the final run, covering indexes 141 to 161.
			Rows.Add(new MessagesRow("ID_CHOUSE2_MIRA_MISSEDIT", "You just missed it", "TRUE", "0", "ID_CHOUSE2_MIRA_TURTLESHAPED"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_MIRA_TURTLESHAPED", "The most turtle-shaped cloud ever", "TRUE", "0", "ID_CHOUSE2_COCO_LOLDANG"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_COCO_LOLDANG", "LOL. Dang.", "FALSE", "3.5", "ID_CHOUSE2_COCO_HOME"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_COCO_HOME", "That reminds me of home…", "FALSE", "1.3", "ID_CHOUSE2_MIRA_FLORIDA"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_MIRA_FLORIDA", "Florida?", "TRUE", "0", "ID_CHOUSE2_COCO_YEAHSUP"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_COCO_YEAHSUP", "Yeah… anyway what’s up?", "FALSE", "2.6", "ID_CHOUSE2_MIRA_APP"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_MIRA_APP", "Uh did u happen to order a donut using the app?", "TRUE", "0", "ID_CHOUSE2_COCO_FORGOTYES"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_COCO_FORGOTYES", "Oh yeah, I forgot, yes!!", "FALSE", "4", "ID_CHOUSE2_COCO_SOCOOL"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_COCO_SOCOOL", "The app is so cool… it knew my credit card info!!", "FALSE", "2.3", "ID_CHOUSE2_MIRA_WHYY"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_MIRA_WHYY", "Whyyyy did you order one??", "TRUE", "0", "ID_CHOUSE2_MIRA_EVERYDAY"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_MIRA_EVERYDAY", "You eat donuts like every day", "TRUE", "0", "ID_CHOUSE2_COCO_WANTEDTOSEE"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_COCO_WANTEDTOSEE", "I just wanted to see how it worked…", "FALSE", "3.6", "ID_CHOUSE2_COCO_WEIRDHANDS"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_COCO_WEIRDHANDS", "I hope the raccoons don’t touch the donuts with their weird hands lol", "FALSE", "2.8", "ID_CHOUSE2_MIRA_JUSTADONUT"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_MIRA_JUSTADONUT", "Its just a donut coco!!!!", "TRUE", "0", "ID_CHOUSE2_MIRA_COMEOVER"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_MIRA_COMEOVER", "You should….. come over and practice for our concert!!", "TRUE", "0", "ID_CHOUSE2_COCO_WEREFINE"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_COCO_WEREFINE", "We only have one song we’ll be fine", "FALSE", "1.5", "ID_CHOUSE2_MIRA_WANNASKATE"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_MIRA_WANNASKATE", "Wanna skate by the river then?", "TRUE", "0", "ID_CHOUSE2_COCO_NAP"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_COCO_NAP", "I was in the middle of a nap, Mira!!!", "FALSE", "3", "ID_CHOUSE2_COCO_DAYOFF"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_COCO_DAYOFF", "Its my day off!!!! And its hot!!", "FALSE", "1.5", "ID_CHOUSE2_COCO_TTYL"));
			Rows.Add(new MessagesRow("ID_CHOUSE2_COCO_TTYL", "I’ll talk to you later!!!", "FALSE", "2.6", "ID_CHOUSE2_MIRA_TTYL"));
			// This is the last row, at index 161, matching the highest rowIds value. A new row has
			// to be added to Rows, rowIds and rowNames at the same position. Its predecessor's
			// fifth argument must also name it if it is meant to continue a run.
			Rows.Add(new MessagesRow("ID_CHOUSE2_MIRA_TTYL", "Ok…..…. ttyl", "TRUE", "0", string.Empty));
		}
		/// <summary>
		/// Looks up a row by its rowIds name and returns it typed as IGoogle2uRow. It goes through
		/// Enum.Parse rather than rowNames, so only input that Enum.Parse accepts for rowIds can
		/// succeed. On failure it logs and returns null instead of throwing.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			// Stays null if the catch block runs. That null is the only signal of failure the
			// caller receives.
			IGoogle2uRow tempRow = null;
			try
			{
				// Enum.Parse turns the name into a rowIds value, and that value's int is the Rows
				// index. For example, ID_CHOUSE_MIRA_FLORIDA parses to 20 and returns Rows[20].
				// Matching is case-sensitive, so a lower-case name fails. A numeric string is also
				// accepted: "5" yields Rows[5], while "500" parses but then indexes past the end
				// of the list.
				tempRow = ((IGoogle2uRow)Rows[(int)(Messages.rowIds)Enum.Parse(typeof(Messages.rowIds), in_RowString)]);
			}
			catch (ArgumentException)
			{
				// Catches ArgumentException. That also covers ArgumentNullException for a null
				// name and ArgumentOutOfRangeException for a parsed number beyond index 161. Each
				// of these is logged with this same message and ends in a null result.
				Debug.LogError(string.Concat(in_RowString, " is not a member of the rowIds enumeration."));
			}
			// Returns either the row or null. None of the failures listed above reach the caller
			// as an exception.
			return tempRow;
		}
		/// <summary>
		/// Typed overload with no parsing step. It casts the enum value to int and uses it as the
		/// Rows index, so its correctness rests entirely on rowIds values matching the
		/// constructor's order.
		/// </summary>
		public IGoogle2uRow GetGenRow(Messages.rowIds in_RowID)
		{
			// Stays null unless the indexing below succeeds.
			IGoogle2uRow tempRow = null;
			try
			{
				// rowIds.ID_DAYOFF_MIRA_HI is 47 and yields Rows[47], which is the row the
				// constructor added with id ID_DAYOFF_MIRA_HI.
				tempRow = ((IGoogle2uRow)Rows[(int)in_RowID]);
			}
			catch (KeyNotFoundException e)
			{
				Debug.LogError(string.Concat(in_RowID, " not found: ", e.Message));
			}
			// Returns the row found at the enum's index.
			return tempRow;
		}
		/// <summary>
		/// Uses the same index lookup as the typed GetGenRow but returns the concrete MessagesRow.
		/// Callers get its members without casting from IGoogle2uRow.
		/// </summary>
		public MessagesRow GetRow(Messages.rowIds in_RowID)
		{
			// Stays null unless the indexing below succeeds.
			MessagesRow tempRow = null;
			try
			{
				// Plain list indexing. rowIds.ID_AIRSHIP_COYOTE_BYE is 140, so this yields
				// Rows[140], the row that ends the run starting at 123.
				tempRow = Rows[(int)in_RowID];
			}
			catch (KeyNotFoundException e)
			{
				Debug.LogError(string.Concat(in_RowID, " not found: ", e.Message));
			}
			// Returns the row at the enum's position in Rows.
			return tempRow;
		}
		/// <summary>
		/// String counterpart of GetRow. It has the same parsing, case-sensitivity, numeric-string
		/// handling, logging and null result as the string overload of GetGenRow, but it returns
		/// MessagesRow.
		/// </summary>
		public MessagesRow GetRow(string in_RowString)
		{
			// Stays null if the catch block runs, which is how callers learn the name was
			// rejected.
			MessagesRow tempRow = null;
			try
			{
				// ID_CHOUSE2_MIRA_TTYL parses to 161, the last valid index. Any entry of rowNames
				// parses here, because rowNames and rowIds list the same names in the same order.
				tempRow = Rows[(int)(Messages.rowIds)Enum.Parse(typeof(Messages.rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				// The exception is logged and swallowed, leaving tempRow null. The caller sees no
				// exception, only the null return.
				Debug.LogError(string.Concat(in_RowString, " is not a member of the rowIds enumeration."));
			}
			// Returns the matching row, or null after a logged failure.
			return tempRow;
		}
		/// <summary>
		/// Each member's value is its row's index in Rows, starting at 0 and rising by one up to
		/// 161. Because the values are written out explicitly, adding a member in the middle
		/// without renumbering, or changing a value, breaks the match with the constructor's order.
		/// Renaming a member changes which strings the string overloads accept.
		/// </summary>
		public enum rowIds { ID_TEST_COCO_INTRO = 0, ID_TEST_MIRA_INTRORESPONSE = 1, ID_TEST_COCO_SERIOUSLY = 2, ID_TEST_COCO_BUTREALLY = 3, ID_TEST_MIRA_MONEY = 4, ID_TEST_MIRA_MONEY2 = 5, ID_TEST_COCO_OHWELL = 6, ID_TEST_MIRA_RACCOON = 7, ID_TEST_MIRA_RACCOON2 = 8, ID_TEST_MIRA_RACCOON3 = 9, ID_TEST_COCO_RACCOONFEELING = 10, ID_TEST_MIRA_YEAH = 11, ID_TEST_MIRA_YEAH2 = 12, ID_CHOUSE_MIRA_INTRO = 13, ID_CHOUSE_MIRA_JOKE = 14, ID_CHOUSE_COCO_RESPONSE = 15, ID_CHOUSE_COCO_RESPONSE2 = 16, ID_CHOUSE_MIRA_DOT = 17, ID_CHOUSE_MIRA_ASKAGAIN = 18, ID_CHOUSE_COCO_HOME = 19, ID_CHOUSE_MIRA_FLORIDA = 20, ID_CHOUSE_COCO_YEA = 21, ID_CHOUSE_COCO_DONUT = 22, ID_CHOUSE_COCO_SHOWNUP = 23, ID_CHOUSE_MIRA_YOURHOUSE = 24, ID_CHOUSE_MIRA_WHY = 25, ID_CHOUSE_COCO_WORKED = 26, ID_CHOUSE_COCO_SCOOTER = 27, ID_CHOUSE_MIRA_IDK = 28, ID_CHOUSE_MIRA_HANDS = 29, ID_CHOUSE_COCO_NAP = 30, ID_CHOUSE_COCO_TOMORROW = 31, ID_CHOUSE_COCO_FREAK = 32, ID_INTRO_MIRA_START = 33, ID_INTRO_MIRA_HOME_SUCKS = 34, ID_INTRO_COCO_APARTMENT = 35, ID_INTRO_MIRA_EXPENSIVE = 36, ID_INTRO_MIRA_GRANDMAS_HOUSE = 37, ID_INTRO_COCO_MAKING_ME_PAY = 38, ID_INTRO_COCO_COMPLAIN = 39, ID_INTRO_MIRA_RUDE = 40, ID_INTRO_MIRA_RUDE2 = 41, ID_INTRO_MIRA_RUDE3 = 42, ID_INTRO_MIRA_WHY_COCO = 43, ID_INTRO_COCO_WORK = 44, ID_INTRO_MIRA_FINE = 45, ID_DAYOFF_GRANDMA_INTRO = 46, ID_DAYOFF_MIRA_HI = 47, ID_DAYOFF_GRANDMA_DAYOFF = 48, ID_DAYOFF_MIRA_HOT = 49, ID_DAYOFF_MIRA_SWEATY = 50, ID_DAYOFF_MIRA_SIGN = 51, ID_DAYOFF_GRANDMA_STRESSED = 52, ID_DAYOFF_GRANDMA_WHAT = 53, ID_DAYOFF_MIRA_SCARED = 54, ID_DAYOFF_MIRA_COCO = 55, ID_DAYOFF_GRANDMA_COCO = 56, ID_DAYOFF_MIRA_COMPLICATED = 57, ID_DAYOFF_GRANDMA_DEODERANT = 58, ID_DAYOFF_GRANDMA_LOL = 59, ID_MOVINGDAY_JB_HEY = 60, ID_MOVINGDAY_MIRA_GRANDMA = 61, ID_MOVINGDAY_MIRA_YOU = 62, ID_MOVINGDAY_JB_NOTHING = 63, ID_MOVINGDAY_JB_RELAXING = 64, ID_MOVINGDAY_JB_JOB = 65, ID_MOVINGDAY_MIRA_SORRY = 66, ID_MOVINGDAY_JB_SECRET = 67, ID_MOVINGDAY_MIRA_WHAT = 68, ID_MOVINGDAY_JB_HOWCOME = 69, ID_MOVINGDAY_JB_BETTER = 70, ID_MOVINGDAY_MIRA_UH = 71, ID_MOVINGDAY_JB_GOODLUCK = 72, ID_MOVINGDAY_JB_BECAREFUL = 73, ID_MOVINGDAY_JB_CORRECTION = 74, ID_GIVINGUP_MIRA_HEY = 75, ID_GIVINGUP_MIRA_MESSEDUP = 76, ID_GIVINGUP_MIRA_WORST = 77, ID_GIVINGUP_MIRA_SORRY = 78, ID_GIVINGUP_MIRA_SORRY2 = 79, ID_GIVINGUP_MIRA_SCARED = 80, ID_GIVINGUP_MIRA_LIKEME = 81, ID_GIVINGUP_MIRA_WEAK = 82, ID_GIVINGUP_MIRA_FEELS = 83, ID_GIVINGUP_MIRA_ITSNOTTRUE = 84, ID_GIVINGUP_MIRA_IMPRESSU = 85, ID_GIVINGUP_MIRA_COCO = 86, ID_GIVINGUP_MIRA_MAD1 = 87, ID_GIVINGUP_MIRA_MAD2 = 88, ID_GIVINGUP_MIRA_MAD3 = 89, ID_GIVINGUP_MIRA_MAD4 = 90, ID_GIVINGUP_MIRA_MAD5 = 91, ID_GIVINGUP_MIRA_TEXTME = 92, ID_GIVINGUP_MIRA_LOL = 93, ID_GIVINGUP_MIRA_DIE = 94, ID_GIVINGUP_MIRA_SMARTCOOL = 95, ID_GIVINGUP_MIRA_BAD = 96, ID_GIVINGUP_MIRA_WONTFIX = 97, ID_GIVINGUP_MIRA_SOLOL = 98, ID_APOLOGY_MIRA_INTRO = 99, ID_APOLOGY_MIRA_SAY = 100, ID_APOLOGY_MIRA_MYFAULT = 101, ID_APOLOGY_MIRA_IDIDNTDOIT = 102, ID_APOLOGY_MIRA_PROFIT = 103, ID_APOLOGY_MIRA_DONUTS = 104, ID_APOLOGY_MIRA_JUSTLIKEUS = 105, ID_APOLOGY_MIRA_AFFORD = 106, ID_APOLOGY_MIRA_UMM = 107, ID_APOLOGY_MIRA_SORRY = 108, ID_APOLOGY_MIRA_FORGIVEME = 109, ID_APOLOGYRESPONSE_RANDO = 110, ID_APOLOGYRESPONSE_THATSGREAT = 111, ID_APOLOGYRESPONSE_FORGIVE = 112, ID_APOLOGYRESPONSE_BACK = 113, ID_APOLOGYRESPONSE_HOLES = 114, ID_APOLOGYRESPONSE_HOUSE = 115, ID_APOLOGYRESPONSE2_MIRA = 116, ID_APOLOGYRESPONSE2_DIDNTTHINK = 117, ID_APOLOGYRESPONSE2_DONTKNOW = 118, ID_APOLOGYRESPONSE2_ANYIDEAS = 119, ID_APOLOGYRESPONSE2_ELLIPSES = 120, ID_APOLOGYRESPONSE2_FLY = 121, ID_APOLOGYRESPONSE2_RACCOON = 122, ID_AIRSHIP_RACCOON_INTRO = 123, ID_AIRSHIP_RACCOON_SUCC = 124, ID_AIRSHIP_COYOTE_MESSING = 125, ID_AIRSHIP_RACCOON_LOOKITUP = 126, ID_AIRSHIP_COYOTE_RUDE = 127, ID_AIRSHIP_COYOTE_DISGUSTING = 128, ID_AIRSHIP_RACCOON_FINE = 129, ID_AIRSHIP_RACCOON_COCO = 130, ID_AIRSHIP_RACCOON_DONUTSHOP = 131, ID_AIRSHIP_RACCOON_OK = 132, ID_AIRSHIP_COYOTE_WHO = 133, ID_AIRSHIP_RACCOON_BIG = 134, ID_AIRSHIP_RACCOON_GLASSES = 135, ID_AIRSHIP_RACCOON_LIFTS = 136, ID_AIRSHIP_COYOTE_PLEASESTOP = 137, ID_AIRSHIP_COYOTE_LEWD = 138, ID_AIRSHIP_COYOTE_SWIM = 139, ID_AIRSHIP_COYOTE_BYE = 140, ID_CHOUSE2_MIRA_MISSEDIT = 141, ID_CHOUSE2_MIRA_TURTLESHAPED = 142, ID_CHOUSE2_COCO_LOLDANG = 143, ID_CHOUSE2_COCO_HOME = 144, ID_CHOUSE2_MIRA_FLORIDA = 145, ID_CHOUSE2_COCO_YEAHSUP = 146, ID_CHOUSE2_MIRA_APP = 147, ID_CHOUSE2_COCO_FORGOTYES = 148, ID_CHOUSE2_COCO_SOCOOL = 149, ID_CHOUSE2_MIRA_WHYY = 150, ID_CHOUSE2_MIRA_EVERYDAY = 151, ID_CHOUSE2_COCO_WANTEDTOSEE = 152, ID_CHOUSE2_COCO_WEIRDHANDS = 153, ID_CHOUSE2_MIRA_JUSTADONUT = 154, ID_CHOUSE2_MIRA_COMEOVER = 155, ID_CHOUSE2_COCO_WEREFINE = 156, ID_CHOUSE2_MIRA_WANNASKATE = 157, ID_CHOUSE2_COCO_NAP = 158, ID_CHOUSE2_COCO_DAYOFF = 159, ID_CHOUSE2_COCO_TTYL = 160, ID_CHOUSE2_MIRA_TTYL = 161 }

	}
}
