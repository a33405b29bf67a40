/*
 * Checks whether a card's gem pattern fits the board's color grid around a white gem. It tries
 * four rotations of the pattern and uses each pattern cell in turn as the cell that sits on the
 * white gem. It reports the best partial count, and machedX/machedY are left holding the last
 * placement it tried.
 */
using UnityEngine;

[System.Serializable]
public class Card {
	bool _isMatched;

	public delegate void boolDelegate(bool val);
	/// <summary>
	/// Raised on every assignment to isMatched, even when the value is unchanged.
	/// </summary>
	public event boolDelegate onMatchChanged;

	public int cardId;
	public Mesh mesh;
	public GemColor color1, color2;
	public int[] patternX, patternY;

	[System.NonSerialized]
	public int[] machedX, machedY;

	public bool isMatched {
		get {
			return _isMatched;
		}
		set {
			_isMatched = value;
			if(onMatchChanged != null) {
				onMatchChanged(value);
			}
		}
	}

    private bool _isPlayerDisconnected;

    public bool IsPlayerDisconnected {
        get { return _isPlayerDisconnected; }
        set { _isPlayerDisconnected = value; }
    }

	/// <summary>
	/// Stops at the first rotation that fits and sets matched to 5; otherwise matched is the
	/// highest fitting-cell count over all rotations and anchors.
	/// </summary>
	public bool checkCard(ref GemColor[,] map, int whiteX, int whiteY, out int matched) {
		int[] i_c = new int[patternX.Length];
		int[] j_c = new int[patternY.Length];

		int tMatched = 0;
		matched = 0;

		if(_checkCard(patternX, patternY, ref map, whiteX, whiteY, out tMatched)) {
			matched = 5;
			return true;
		}

		if(matched < tMatched) {
			matched = tMatched;
		}

		// Rotates each offset a quarter turn from (x, y) to (y, -x), so (1, 2) becomes (2, -1);
		// the next two loops give (-1, -2) and (-2, 1).
		for (int i = 0; i < patternX.Length; i++)
		{
			i_c[i] = patternY[i];
			j_c[i] = -patternX[i];
		}

		if(_checkCard(i_c, j_c, ref map, whiteX, whiteY, out tMatched)) {
			matched = 5;
			return true;
		}

		if(matched < tMatched) {
			matched = tMatched;
		}
		
		for (int i = 0; i < patternX.Length; i++)
		{
			i_c[i] = -patternX[i];
			j_c[i] = -patternY[i];
		}
		
		if(_checkCard(i_c, j_c, ref map, whiteX, whiteY, out tMatched)) {
			matched = 5;
			return true;
		}

		if(matched < tMatched) {
			matched = tMatched;
		}
		
		for (int i = 0; i < patternX.Length; i++)
		{
			i_c[i] = -patternY[i];
			j_c[i] = patternX[i];
		}
		
		if(_checkCard(i_c, j_c, ref map, whiteX, whiteY, out tMatched)) {
			matched = 5;
			return true;
		}

		if(matched < tMatched) {
			matched = tMatched;
		}

		return false;
	}

	/// <summary>
	/// A five-cell pattern needs at least four empty or card-colored gems on the board, so a
	/// combined count of three blocks the card.
	/// </summary>
	public bool blocked {
		get {
			Board b = Board.instance;
			return b.gemCount[GemColor.None] + b.gemCount[color1] + b.gemCount[color2] < patternX.Length - 1;
		}
	}

	bool _checkCard(int[] pX, int[] pY, ref GemColor[,] map, int whiteX, int whiteY, out int matched) {
		matched = 0;
		int tMatched;

		for(int i = 0; i < pX.Length; i++) {
			if(_checkCard(pX,pY,ref map,whiteX,whiteY, i, out tMatched)) {
				matched = 5;
				return true;
			}
			if(matched < tMatched) {
				matched = tMatched;
			}
		}

		return false;
	}

	bool _checkCard(int[] pX, int[] pY, ref GemColor[,] map, int whiteX, int whiteY, int whiteIndex, out int matched) {
		matched = 0;

		// This shift puts cell whiteIndex on the white gem. With white at (3, 4) and that cell at
		// (1, 0), the shift is (2, 4), so cell (0, 0) lands on (2, 4).
		int si = whiteX - pX[whiteIndex];
		int sj = whiteY - pY[whiteIndex];

		machedX = new int[pX.Length];
		machedY = new int[pY.Length];

		for(int i = 0; i < pX.Length; i++) {
			machedX[i] = si + pX[i];
			machedY[i] = sj + pY[i];

			// Cells that fall outside the grid count as not fitting instead of throwing.
			if(onMap(ref map, machedX[i], machedY[i])) {
				if(map[machedX[i], machedY[i]] == GemColor.White || map[machedX[i], machedY[i]] == color1 || map[machedX[i], machedY[i]] == color2) {
					matched += 1;
				}
			}
		}

		// The success threshold is fixed at five cells, whatever the pattern's length.
		return matched == 5;
	}

	bool onMap(ref GemColor[,] map, int x, int y) {
		return x >= 0 && y >= 0 && x < map.GetLength(0) && y < map.GetLength(1);
	}
}
