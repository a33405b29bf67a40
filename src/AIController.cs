/*
 * Chooses a computer player's move on a gem board by trying each candidate move on the board
 * itself and undoing it afterwards. The candidates are placing a colour on an empty tile next to
 * the board's contents, or swapping two neighbouring filled tiles. Each candidate is scored with
 * the player's first card, checked around the White cell's position. The tile finders walk square
 * rings that grow outwards from that White cell, so nearer tiles come first. The best-scoring move
 * is returned as strings in an OnlineMoveData.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public static class AIController
{
	/// <summary>
	/// Board cell address used by the tile finders and the move search, with X as the first array
	/// index and Y as the second.
	/// </summary>
	private struct Coords
	{
		public int X;
		public int Y;

		public Coords (int x, int y)
		{
			X = x;
			Y = y;
		}

		/// <summary>
		/// True when this cell is a or b, i.e. one of the two cells of the last swap passed in.
		/// </summary>
		public bool LastSwapped (Coords a, Coords b)
		{
			return (a.X == X && a.Y == Y)
				|| (b.X == X && b.Y == Y);
		}

		public override string ToString ()
		{
			return string.Format ("[{0}, {1}]", X, Y);
		}
	}

	/// <summary>
	/// Scores placements first, then horizontal swaps, then vertical swaps, all on the caller's
	/// board array. Each trial is undone before the next one, so the board is unchanged when the
	/// method returns. Placements try the colours from _sortColors, which can include colours
	/// beyond the card's own two.
	/// </summary>
	public static OnlineMoveData GetBestMoveElimination (Player player, GemColor[,] board, Card[] cards, int last0X, int last0Y, int last1X, int last1Y)
	{
		Coords last0 = new Coords (last0X, last0Y);
		Coords last1 = new Coords (last1X, last1Y);

		Coords pos = new Coords ();
		// Only entries of cards that compare equal to this first card are ever scored, so this
		// card alone decides every move's value.
		Card card = player.cards[0];

		// break leaves only the y loop, so scanning goes on over later x columns. pos ends as the
		// first White of the last column that has one, or stays [0, 0] when there is none.
		for (int x = 0; x < board.GetLength (0); x++)
			for (int y = 0; y < board.GetLength (1); y++)
				if (board[x, y] == GemColor.White)
				{
					pos = new Coords (x, y);
					break;
				}

		List<Coords> positions = _getPlacableTiles (ref board, pos);

		GemColor[] colors = _sortColors (cards, player.cards [0]);

		OnlineMoveData data = new OnlineMoveData ();

		//place best
		//／
		int currentMax = 0;
		int val = 0;
		// currentMax starts at 0 and every comparison is strict, so only moves scoring above 0 are
		// recorded. On a tie the earlier trial is kept, and if nothing scores, data is returned as
		// constructed.
		for (int i = 0; i < colors.Length; i++)
		{
			for (int j = 0; j < positions.Count; j++)
			{
				// Temporary placement; candidates from _getPlacableTiles are always None cells, so
				// resetting to None below restores the board exactly.
				board[positions[j].X, positions[j].Y] = colors[i];

				for (int k = 0; k < cards.Length; k++)
				{
					if (card != cards[k])
						continue;
					// The score is taken around the White cell, not around the placed tile.
					cards [k].checkCard (ref board, pos.X, pos.Y, out val);
					if (val > currentMax)
					{
						currentMax = val;
						data.color = colors [i].ToString();
						// X and Y are joined with no separator, e.g. [3, 5] becomes "35". A null
						// tile1 marks this as a placement.
						data.tile0 = string.Format ("{0}{1}", positions [j].X, positions [j].Y);
						data.tile1 = null;
					}

				}

				board[positions[j].X, positions[j].Y] = GemColor.None;
			}
		}

		//swap best horizontal
		//／		
		positions = _getHorizontalSwappableTiles (ref board, pos, last0, last1);
		GemColor color;
		// Each candidate pairs a tile with its X - 1 neighbour; _getHorizontalSwappableTiles
		// guarantees pos.X > 0 and that both tiles are filled.
		for (int i = 0; i < positions.Count; i++)
		{
			//swap
			color = board [positions [i].X, positions [i].Y];
			// Three-step exchange through color. Running the same three steps again, as the swap
			// back below does, restores both tiles.
			board [positions [i].X, positions [i].Y] = board [positions [i].X - 1, positions [i].Y];
			board [positions [i].X - 1, positions [i].Y] = color;

			for (int j = 0; j < cards.Length; j++)
			{
				if (card != cards[j])
					continue;

				cards [j].checkCard (ref board, pos.X, pos.Y, out val);
				if (val > currentMax)
				{
					currentMax = val;
					// A null color with both tiles set marks the move as a swap.
					data.color = null;
					data.tile0 = string.Format ("{0}{1}", positions [i].X, positions [i].Y);
					data.tile1 = string.Format ("{0}{1}", positions [i].X - 1, positions [i].Y);
				}
			}

			//swap back
			color = board [positions [i].X, positions [i].Y];
			// Must run before the next candidate, or later trials would score on an
			// already-swapped board.
			board [positions [i].X, positions [i].Y] = board [positions [i].X - 1, positions [i].Y];
			board [positions [i].X - 1, positions [i].Y] = color;
		}

		//swap best vertical
		//＼
		positions = _getVerticalSwappableTiles (ref board, pos, last0, last1);
		// Same pattern as the horizontal pass, but pairing each tile with its Y - 1 neighbour.
		for (int i = 0; i < positions.Count; i++)
		{
			//swap
			color = board [positions [i].X, positions [i].Y];
			board [positions [i].X, positions [i].Y] = board [positions [i].X, positions [i].Y - 1];
			board [positions [i].X, positions [i].Y - 1] = color;


			for (int j = 0; j < cards.Length; j++)
			{
				if (card != cards[j])
					continue;
				
				cards [j].checkCard (ref board, pos.X, pos.Y, out val);
				if (val > currentMax)
				{
					currentMax = val;
					data.color = null;
					data.tile0 = string.Format ("{0}{1}", positions [i].X, positions [i].Y);
					data.tile1 = string.Format ("{0}{1}", positions [i].X, positions [i].Y - 1);
				}
			}
			//swap back
			color = board [positions [i].X, positions [i].Y];
			board [positions [i].X, positions [i].Y] = board [positions [i].X, positions [i].Y - 1];
			board [positions [i].X, positions [i].Y - 1] = color;
		}
		return data;
	}

	/// <summary>
	/// Same search as GetBestMoveElimination, except placements only try the first card's own two
	/// colours.
	/// </summary>
	public static OnlineMoveData GetBestMoveStandard (Player player, GemColor[,] board, Card[] cards, int last0X, int last0Y, int last1X, int last1Y)
	{
		Coords last0 = new Coords (last0X, last0Y);
		Coords last1 = new Coords (last1X, last1Y);

		Coords pos = new Coords ();
		Card card = player.cards[0];

		for (int x = 0; x < board.GetLength (0); x++)
			for (int y = 0; y < board.GetLength (1); y++)
				if (board[x, y] == GemColor.White)
				{
					pos = new Coords (x, y);
					break;
				}

		List<Coords> positions = _getPlacableTiles (ref board, pos);

		GemColor[] colors;
		// Range(0, 2) on ints returns 0 or 1. Because ties keep the first colour tried, this makes
		// the choice between equally scoring colours random.
		if (UnityEngine.Random.Range (0, 2) == 1)
		{
			colors = new [] { card.color1, card.color2 };
		}
		else
		{
			colors = new [] { card.color2, card.color1 };
		}

		OnlineMoveData data = new OnlineMoveData ();

		//place best
		//／\
		int currentMax = 0;
		int val = 0;
		for (int i = 0; i < colors.Length; i++)
		{
			for (int j = 0; j < positions.Count; j++)
			{
				board[positions[j].X, positions[j].Y] = colors[i];

				for (int k = 0; k < cards.Length; k++)
				{
					if (card != cards[k])
						continue;
					cards [k].checkCard (ref board, pos.X, pos.Y, out val);
					if (val > currentMax)
					{
						currentMax = val;
						data.color = colors [i].ToString();
						data.tile0 = string.Format ("{0}{1}", positions [j].X, positions [j].Y);
						data.tile1 = null;
					}

				}

				board[positions[j].X, positions[j].Y] = GemColor.None;
			}
		}

		//swap best horizontal
		//／		
		positions = _getHorizontalSwappableTiles (ref board, pos, last0, last1);
		GemColor color;
		for (int i = 0; i < positions.Count; i++)
		{
			//swap
			color = board [positions [i].X, positions [i].Y];
			board [positions [i].X, positions [i].Y] = board [positions [i].X - 1, positions [i].Y];
			board [positions [i].X - 1, positions [i].Y] = color;

			for (int j = 0; j < cards.Length; j++)
			{
				if (card != cards[j])
					continue;

				cards [j].checkCard (ref board, pos.X, pos.Y, out val);
				if (val > currentMax)
				{
					currentMax = val;
					data.color = null;
					data.tile0 = string.Format ("{0}{1}", positions [i].X, positions [i].Y);
					data.tile1 = string.Format ("{0}{1}", positions [i].X - 1, positions [i].Y);
				}
			}

			//swap back
			color = board [positions [i].X, positions [i].Y];
			board [positions [i].X, positions [i].Y] = board [positions [i].X - 1, positions [i].Y];
			board [positions [i].X - 1, positions [i].Y] = color;
		}

		//swap best vertical
		//＼
		positions = _getVerticalSwappableTiles (ref board, pos, last0, last1);
		for (int i = 0; i < positions.Count; i++)
		{
			//swap
			color = board [positions [i].X, positions [i].Y];
			board [positions [i].X, positions [i].Y] = board [positions [i].X, positions [i].Y - 1];
			board [positions [i].X, positions [i].Y - 1] = color;


			for (int j = 0; j < cards.Length; j++)
			{
				if (card != cards[j])
					continue;
				
				cards [j].checkCard (ref board, pos.X, pos.Y, out val);
				if (val > currentMax)
				{
					currentMax = val;
					data.color = null;
					data.tile0 = string.Format ("{0}{1}", positions [i].X, positions [i].Y);
					data.tile1 = string.Format ("{0}{1}", positions [i].X, positions [i].Y - 1);
				}
			}
			//swap back
			color = board [positions [i].X, positions [i].Y];
			board [positions [i].X, positions [i].Y] = board [positions [i].X, positions [i].Y - 1];
			board [positions [i].X, positions [i].Y - 1] = color;
		}
		return data;
	}

	/// <summary>
	/// Returns the card's two colours in random order, followed by those other basic colours that
	/// appear as color1 or color2 on any of cards. A basic colour that is on no card is left out.
	/// For example, if card is Red/Green and other cards hold Blue, the result is [Red, Green,
	/// Blue] or [Green, Red, Blue].
	/// </summary>
	private static GemColor[] _sortColors (Card[] cards, Card card)
	{
		List<GemColor> list = new List<GemColor> (new GemColor[] { GemColor.Red, GemColor.Yellow, GemColor.Green, GemColor.Blue });
		List<GemColor> colors = new List<GemColor> ();

		if (UnityEngine.Random.Range (0, 2) == 1)
		{
			colors.Add (card.color1);
			colors.Add (card.color2);
		}
		else
		{
			colors.Add (card.color2);
			colors.Add (card.color1);
		}

		// Remove does nothing when a colour is not in the list, so card colours outside the four
		// basic ones pass through unchanged.
		list.Remove (card.color1);
		list.Remove (card.color2);

		// Walking backwards keeps RemoveAt(i) from shifting indices not yet visited.
		for (int i = list.Count - 1; i >= 0; i--)
		{
			for (int j = 0; j < cards.Length; j++)
			{
				if (cards [j].color1 == list [i])
				{
					// Inserting at index 2 puts each found colour directly after the card's
					// colours. Lower-index colours are found later, so they end up first: with
					// Yellow and Blue both found, Blue goes in first, then Yellow before it.
					colors.Insert (2, list [i]);
					list.RemoveAt (i);
					break;
				}
				if (cards [j].color2 == list [i])
				{
					colors.Insert (2, list [i]);
					list.RemoveAt (i);
					break;
				}
			}
		}
		return colors.ToArray ();
	}

	/// <summary>
	/// Ring i visits the 8 * i cells at Chebyshev distance i from white, each exactly once, through
	/// four sides of 2 * i cells. For i = 1 these are the 8 surrounding cells. The result is
	/// ordered by distance from white, without duplicates.
	/// </summary>
	private static List<Coords> _getPlacableTiles (ref GemColor[,] board, Coords white)
	{
		List<Coords> positions = new List<Coords> ();

		// Ring radius goes up to the X size of the board, which covers every cell only when white
		// lies within reach of the far edges in both dimensions.
		for (int i = 1; i <= board.GetLength (0); i++)
		{
			for (int j = 1; j <= i * 2; j++)
			{
				//／
				Coords pos = new Coords (white.X - i + j, white.Y + i);
				// A cell is kept when it is on the board, empty and orthogonally next to a filled
				// cell. The same test is repeated for each of the four sides.
				if (pos.X >= 0 && pos.X < board.GetLength (0) && pos.Y >= 0 && pos.Y < board.GetLength (1) && board[pos.X, pos.Y] == GemColor.None && _haveNeightbor (ref board, pos))
					positions.Add (pos);
				pos = new Coords (white.X + i - j, white.Y - i);
				if (pos.X >= 0 && pos.X < board.GetLength (0) && pos.Y >= 0 && pos.Y < board.GetLength (1) && board[pos.X, pos.Y] == GemColor.None && _haveNeightbor (ref board, pos))
					positions.Add (pos);
				//＼
				pos = new Coords (white.X - i, white.Y - i + j);
				if (pos.X >= 0 && pos.X < board.GetLength (0) && pos.Y >= 0 && pos.Y < board.GetLength (1) && board[pos.X, pos.Y] == GemColor.None && _haveNeightbor (ref board, pos))
					positions.Add (pos);
				pos = new Coords (white.X + i, white.Y + i - j);
				if (pos.X >= 0 && pos.X < board.GetLength (0) && pos.Y >= 0 && pos.Y < board.GetLength (1) && board[pos.X, pos.Y] == GemColor.None && _haveNeightbor (ref board, pos))
					positions.Add (pos);
			}
		}

		return positions;
	}

	/// <summary>
	/// Uses the same ring walk as _getPlacableTiles and returns cells that can swap with their Y -
	/// 1 neighbour, listed by the higher-Y cell of the pair.
	/// </summary>
	private static List<Coords> _getVerticalSwappableTiles (ref GemColor[,] board, Coords white, Coords last0, Coords last1)
	{
		List<Coords> positions = new List<Coords> ();

		for (int i = 1; i <= board.GetLength (0); i++)
		{
			for (int j = 1; j <= i * 2; j++)
			{
				//／
				Coords pos = new Coords (white.X - i + j, white.Y + i);
				// pos.Y > 0 keeps Y - 1 in range, and both cells must be filled. The pair is
				// rejected only when both cells are among last0/last1; the || form here and the !(
				// && ) form on the fourth side are the same test.
				if (pos.X >= 0 && pos.X < board.GetLength (0) && pos.Y > 0 && pos.Y < board.GetLength (1)
					&& board[pos.X, pos.Y] != GemColor.None && board [pos.X, pos.Y - 1] != GemColor.None
					&& (!pos.LastSwapped (last0, last1) || !new Coords (pos.X, pos.Y - 1).LastSwapped (last0, last1)))
				{
					positions.Add (pos);
				}

				pos = new Coords (white.X + i - j, white.Y - i);
				if (pos.X >= 0 && pos.X < board.GetLength (0) && pos.Y > 0 && pos.Y < board.GetLength (1)
					&& board[pos.X, pos.Y] != GemColor.None && board [pos.X, pos.Y - 1] != GemColor.None
					&& (!pos.LastSwapped (last0, last1) || !new Coords (pos.X, pos.Y - 1).LastSwapped (last0, last1)))
				{
					positions.Add (pos);
				}

				//＼
				pos = new Coords (white.X - i, white.Y - i + j);
				if (pos.X >= 0 && pos.X < board.GetLength (0) && pos.Y > 0 && pos.Y < board.GetLength (1)
					&& board[pos.X, pos.Y] != GemColor.None && board [pos.X, pos.Y - 1] != GemColor.None
					&& (!pos.LastSwapped (last0, last1) || !new Coords (pos.X, pos.Y - 1).LastSwapped (last0, last1)))
				{
					positions.Add (pos);
				}
				pos = new Coords (white.X + i, white.Y + i - j);
				if (pos.X >= 0 && pos.X < board.GetLength (0) && pos.Y > 0 && pos.Y < board.GetLength (1)
					&& board[pos.X, pos.Y] != GemColor.None && board [pos.X, pos.Y - 1] != GemColor.None
					&& !(pos.LastSwapped (last0, last1) && new Coords (pos.X, pos.Y - 1).LastSwapped (last0, last1)))
				{
					positions.Add (pos);
				}
			}
		}

		return positions;
	}

	/// <summary>
	/// Horizontal counterpart of _getVerticalSwappableTiles, listing each pair by its higher-X
	/// cell.
	/// </summary>
	private static List<Coords> _getHorizontalSwappableTiles (ref GemColor[,] board, Coords white, Coords last0, Coords last1)
	{
		List<Coords> positions = new List<Coords> ();

		for (int i = 1; i <= board.GetLength (0); i++)
		{
			for (int j = 1; j <= i * 2; j++)
			{
				//／
				Coords pos = new Coords (white.X - i + j, white.Y + i);
				// pos.X > 0 keeps X - 1 in range for the neighbour lookup.
				if (pos.X > 0 && pos.X < board.GetLength (0) && pos.Y >= 0 && pos.Y < board.GetLength (1)
					&& board[pos.X, pos.Y] != GemColor.None && board [pos.X - 1, pos.Y] != GemColor.None
					&& (!pos.LastSwapped (last0, last1) || !new Coords (pos.X - 1, pos.Y).LastSwapped (last0, last1)))
				{
					positions.Add (pos);
				}

				pos = new Coords (white.X + i - j, white.Y - i);
				if (pos.X > 0 && pos.X < board.GetLength (0) && pos.Y >= 0 && pos.Y < board.GetLength (1)
					&& board[pos.X, pos.Y] != GemColor.None && board [pos.X - 1, pos.Y] != GemColor.None
					&& (!pos.LastSwapped (last0, last1) || !new Coords (pos.X - 1, pos.Y).LastSwapped (last0, last1)))
				{
					positions.Add (pos);
				}

				//＼
				pos = new Coords (white.X - i, white.Y - i + j);
				if (pos.X > 0 && pos.X < board.GetLength (0) && pos.Y >= 0 && pos.Y < board.GetLength (1)
					&& board[pos.X, pos.Y] != GemColor.None && board [pos.X - 1, pos.Y] != GemColor.None
					&& (!pos.LastSwapped (last0, last1) || !new Coords (pos.X - 1, pos.Y).LastSwapped (last0, last1)))
				{
					positions.Add (pos);
				}
				pos = new Coords (white.X + i, white.Y + i - j);
				if (pos.X > 0 && pos.X < board.GetLength (0) && pos.Y >= 0 && pos.Y < board.GetLength (1)
					&& board[pos.X, pos.Y] != GemColor.None && board [pos.X - 1, pos.Y] != GemColor.None
					&& !(pos.LastSwapped (last0, last1) && new Coords (pos.X - 1, pos.Y).LastSwapped (last0, last1)))
				{
					positions.Add (pos);
				}
			}
		}

		return positions;
	}

	/// <summary>
	/// True when any in-bounds orthogonal neighbour is filled. Each bound check comes first so the
	/// lookup after &amp;&amp; never leaves the array.
	/// </summary>
	private static bool _haveNeightbor (ref GemColor[,] board, Coords pos)
	{
		return (pos.X > 0 && board[pos.X - 1, pos.Y] != GemColor.None) ||
			(pos.X < board.GetLength (0) - 1 && board [pos.X + 1, pos.Y] != GemColor.None) ||
			(pos.Y > 0 && board [pos.X, pos.Y - 1] != GemColor.None) ||
			(pos.Y < board.GetLength (1) - 1 && board[pos.X, pos.Y + 1] != GemColor.None);
	}
}
