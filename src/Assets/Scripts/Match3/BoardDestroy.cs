/*
 * Works out which gems a board event destroys and when, by marking gems with MarkAsDestoyed, a
 * DestroyTime step, a score and what each becomes, rather than removing them.
 * DestroyUsableNeighbors is the hub: it marks one gem, handles gems on blocker tiles, then
 * dispatches on the gem's type to area handlers. Those handlers (line sweeps, diamond, cross,
 * multicolor, layered blockers) pick their targets and pass them back into the hub through
 * ToDestroy or directly, so chain reactions spread recursively until they reach gems that are
 * already marked. When two special gems are swapped, ConnectionGem and SpecialSwapCalculated
 * ensure the pair's combined effect is resolved once. The static helpers scan for auto-destruct
 * gems queued by multicolor combos. Scores, tiles and chest contents come from the shared
 * GameController, and multicolor target coordinates go to BoardVisualController.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    /// <summary>
    /// Holds no board of its own; every method works on the Gem grid passed in, indexed as bg[x, y]
    /// with x over dimension 0 and y over dimension 1.
    /// </summary>
    public class BoardDestroy
    {
        /// <summary>
        /// Source of tiles, chest contents, score values and Halloween stage tracking for every
        /// destroy step.
        /// </summary>
        private GameController _gc;

        /// <summary>
        /// Counts multicolor blasts that had no swap partner; only DestroyByMultiColor increments
        /// it, and nothing here resets it.
        /// </summary>
        private int _multicolorExplozions;

        public BoardDestroy(GameController gc)
        {
            _gc = gc;
        }

        public int MulticolorExplozions {
            get {
                return this._multicolorExplozions;
            }
            set {
                this._multicolorExplozions = value;
            }
        }

        /// <summary>
        /// Marks the gem at (x, y) as destroyed and triggers its effect; every handler in this
        /// class calls back into it, so it is the single entry point of the recursion. latency is
        /// the animation step at which the effects fire, and handlers add to it to stagger waves.
        /// tDestroy selects whether adjacent blocker-type neighbours are also hit.
        /// </summary>
        public void DestroyUsableNeighbors(Gem[,] bg, int x, int y, int latency, GemTypeDestroy tDestroy)
        {
            // This guard ends the recursion: a gem is processed once, however many blasts reach
            // it, so overlapping effects neither loop nor score twice.
            if (bg[x, y].MarkAsDestoyed) {
                return;
            }

            var curGem = bg[x, y];
            // The flag is set before any effect runs, because the effects below can reach this
            // same cell again and must stop at the guard above.
            curGem.MarkAsDestoyed = true;
            // The type and colour are captured now, because handlers further down may overwrite
            // GType-related fields through NewType.
            curGem.TypeOnDestroy = curGem.GType;
            curGem.ColorOnDestroy = curGem.GColor;
            // Only plain matches and multicolor hits also damage adjacent neighbours; line,
            // diamond and auto-destroy waves (Line and AutoDestroy modes) skip this step.
            if (tDestroy == GemTypeDestroy.Base || tDestroy == GemTypeDestroy.MultiColor) {
                // Depth 1 in a Cross shape gives the adjacent cells, filtered to types listed in
                // Gem.TypesDestByNeighbors, such as the chocolate and donut blockers handled
                // below.
                List<Gem> firstCircle = BoardSearch.GetNeighbors(
                    bg,
                    x,
                    y,
                    StructureSearch.Cross,
                    true,
                    1,
                    false,
                    GemColor.NoColor,
                    Gem.TypesDestByNeighbors,
                    true
                );

                foreach (Gem g in firstCircle) {
                    // A neighbour on a blocker tile keeps its type (DestroyOnIce sets NewType to
                    // its current type) but is still marked, so the tile itself takes the hit at
                    // this latency.
                    if (DestroyOnIce(bg, g, latency)) {
                        g.MarkAsDestoyed = true;
                        g.DestroyTime = latency;
                        continue;
                    }

                    // Neighbours are marked without recursion, so a blocker never starts its own
                    // chain.
                    this.DestroyGemNoRecursion(g, latency);
                }
            } 

            // A gem on a blocker tile triggers none of its type's effect; the tile absorbs the hit
            // and the gem survives unchanged.
            if (this.DestroyOnIce(bg, curGem, latency)) {
                return;
            }

            // Only gems not spawned by a pumpkin advance the Halloween stage; a pumpkin-created
            // gem instead has its flag cleared, so any later destruction of it would count.
            if (!curGem.IsCreatedByPumpkin) {
                if (GameController.HalloweenTriggers.Contains(curGem.GType)) {
                    _gc.AddHalloweenStage(curGem.GType);
                }
            } else {
                curGem.IsCreatedByPumpkin = false;
            }
            // Most specials first run DestroyByCoordsBase to resolve the match they sit in at the
            // current latency, and then fire their own effect one step later at latency + 1.
            switch (curGem.GType) {
					case GemTypes.Base:
					case GemTypes.Thief:
						this.DestroyByCoordsBase(bg, x, y, latency);
						break;
					case GemTypes.Row:
						this.DestroyByCoordsBase(bg, x, y, latency);
						// Row swapped with Row: the blast centres on the gem the finger touched
						// first, as IsFingerFirst decides.
						if (curGem.ConnectionGem != null && curGem.ConnectionGem.GType == GemTypes.Row
						    && !curGem.SpecialSwapCalculated) {
							var xytarget = curGem.IsFingerFirst ? curGem.ConnectionGem : curGem;
							// When both gems share X, a row and a column sweep cross at the
							// target; otherwise each gem sweeps its own row. maySelf is true in
							// both cases.
							if (curGem.X == curGem.ConnectionGem.X) {
								this.DestroyByCoordsRow(bg, xytarget.X, xytarget.Y, latency + 1, true);
								this.DestroyByCoordsCol(bg, xytarget.X, xytarget.Y, latency + 1, true);
							} else {
								this.DestroyByCoordsRow(bg, curGem.X, curGem.Y, latency + 1, true);
								this.DestroyByCoordsRow(bg, curGem.ConnectionGem.X, curGem.ConnectionGem.Y, latency + 1, true);
							}
			
							// Both gems are flagged so that when the partner's own dispatch runs
							// it skips the combo and the single-effect branch below.
							curGem.ConnectionGem.SpecialSwapCalculated = true;
							curGem.SpecialSwapCalculated = true;
							curGem.ConnectionGem.VisualGType = curGem.ConnectionGem.GType;
						} else if (curGem.ConnectionGem != null && curGem.ConnectionGem.GType == GemTypes.Col
						           && !curGem.SpecialSwapCalculated) {
							var xytarget = curGem.IsFingerFirst ? curGem.ConnectionGem : curGem;
							this.DestroyByCoordsRow(bg, xytarget.X, xytarget.Y, latency + 1, false);
							this.DestroyByCoordsCol(bg, xytarget.X, xytarget.Y, latency + 1, false);
			
							curGem.ConnectionGem.SpecialSwapCalculated = true;
							curGem.SpecialSwapCalculated = true;
							curGem.ConnectionGem.VisualGType = curGem.ConnectionGem.GType;
						}
			
						// The gem's own single sweep fires only when it resolved no combo and its
						// partner has not already resolved one. If the partner consumed the combo
						// first, this gem adds nothing beyond its base match.
						if (!curGem.SpecialSwapCalculated) {
							if ((curGem.ConnectionGem != null && !curGem.ConnectionGem.SpecialSwapCalculated)
							    || curGem.ConnectionGem == null) {
								this.DestroyByCoordsRow(bg, x, y, latency + 1);
							}
						}
						break;
					// Col mirrors Row. Here the test for a same-line pair compares Y, and a
					// non-aligned Col pair sweeps a column through each gem.
					case GemTypes.Col:
						this.DestroyByCoordsBase(bg, x, y, latency);
						if (curGem.ConnectionGem != null && curGem.ConnectionGem.GType == GemTypes.Col
						    && !curGem.SpecialSwapCalculated) {
							var xytarget = curGem.IsFingerFirst ? curGem.ConnectionGem : curGem;
							if (curGem.Y == curGem.ConnectionGem.Y) {
								this.DestroyByCoordsRow(bg, xytarget.X, xytarget.Y, latency + 1, true);
								this.DestroyByCoordsCol(bg, xytarget.X, xytarget.Y, latency + 1, true);
							} else {
								this.DestroyByCoordsCol(bg, curGem.X, curGem.Y, latency + 1, true);
								this.DestroyByCoordsCol(bg, curGem.ConnectionGem.X, curGem.ConnectionGem.Y, latency + 1, true);
							}
			
							curGem.ConnectionGem.SpecialSwapCalculated = true;
							curGem.SpecialSwapCalculated = true;
							curGem.ConnectionGem.VisualGType = curGem.ConnectionGem.GType;
						} else if (curGem.ConnectionGem != null && curGem.ConnectionGem.GType == GemTypes.Row
						           && !curGem.SpecialSwapCalculated) {
							var xytarget = curGem.IsFingerFirst ? curGem.ConnectionGem : curGem;
							this.DestroyByCoordsRow(bg, xytarget.X, xytarget.Y, latency + 1, false);
							this.DestroyByCoordsCol(bg, xytarget.X, xytarget.Y, latency + 1, false);
			
							curGem.ConnectionGem.SpecialSwapCalculated = true;
							curGem.SpecialSwapCalculated = true;
							curGem.ConnectionGem.VisualGType = curGem.ConnectionGem.GType;
						}
			
						if (!curGem.SpecialSwapCalculated) {
							if ((curGem.ConnectionGem != null && !curGem.ConnectionGem.SpecialSwapCalculated)
							    || curGem.ConnectionGem == null) {
								this.DestroyByCoordsCol(bg, x, y, latency + 1);
							}
						}
						break;
					// Diag combined with Col or Row fires its diagonal plus that line through the
					// target. Any other partner leaves each gem to fire its own diagonal below.
					case GemTypes.Diag:
						this.DestroyByCoordsBase(bg, x, y, latency);
						if (curGem.ConnectionGem != null && curGem.ConnectionGem.GType == GemTypes.Col
						    && !curGem.SpecialSwapCalculated) {
							var xytarget = curGem.IsFingerFirst ? curGem.ConnectionGem : curGem;
							this.DestroyByCoordsDiag(bg, xytarget.X, xytarget.Y, latency + 1, true);
							this.DestroyByCoordsCol(bg, xytarget.X, xytarget.Y, latency + 1, true);
			
							curGem.ConnectionGem.SpecialSwapCalculated = true;
							curGem.SpecialSwapCalculated = true;
							curGem.ConnectionGem.VisualGType = curGem.ConnectionGem.GType;
						} else if (curGem.ConnectionGem != null && curGem.ConnectionGem.GType == GemTypes.Row
						           && !curGem.SpecialSwapCalculated) {
							var xytarget = curGem.IsFingerFirst ? curGem.ConnectionGem : curGem;
							this.DestroyByCoordsDiag(bg, xytarget.X, xytarget.Y, latency + 1, true);
							this.DestroyByCoordsRow(bg, xytarget.X, xytarget.Y, latency + 1, true);
			
							curGem.ConnectionGem.SpecialSwapCalculated = true;
							curGem.SpecialSwapCalculated = true;
							curGem.ConnectionGem.VisualGType = curGem.ConnectionGem.GType;
						}
			
						if (!curGem.SpecialSwapCalculated) {
							if ((curGem.ConnectionGem != null && !curGem.ConnectionGem.SpecialSwapCalculated)
							    || curGem.ConnectionGem == null) {
								this.DestroyByCoordsDiag(bg, x, y, latency + 1);
							}
						}
						break;
					// The Diamond checks are ordered, so a Diamond partner takes precedence over
					// Row and Col partners.
					case GemTypes.Diamond:
						this.DestroyByCoordsBase(bg, x, y, latency);
						if (curGem.ConnectionGem != null && curGem.ConnectionGem.GType == GemTypes.Diamond
						    && !curGem.SpecialSwapCalculated) {
							var xytarget = curGem.IsFingerFirst ? curGem.ConnectionGem : curGem;
							// The flags are set before the blasts here, because the four blasts
							// recurse and may reach the partner, whose dispatch must then skip the
							// combo.
							curGem.ConnectionGem.SpecialSwapCalculated = true;
							curGem.SpecialSwapCalculated = true;
							// Four diamond blasts centred one cell off the target, staggered in
							// time. For a target at (3,3) with latency 2: (3,4) fires at 3, (2,3)
							// at 4, (3,2) at 5 and (4,3) at 6. Off-board centres are ignored by
							// DestroyByDiamond.
							this.DestroyByDiamond(bg, xytarget.X, xytarget.Y + 1, latency + 1);
							this.DestroyByDiamond(bg, xytarget.X, xytarget.Y - 1, latency + 3);
							this.DestroyByDiamond(bg, xytarget.X - 1, xytarget.Y, latency + 2);
							this.DestroyByDiamond(bg, xytarget.X + 1, xytarget.Y, latency + 4);
							curGem.ConnectionGem.VisualGType = curGem.ConnectionGem.GType;
						} else if (curGem.ConnectionGem != null && curGem.ConnectionGem.GType == GemTypes.Row
						           && !curGem.SpecialSwapCalculated) {
							var xytarget = curGem.IsFingerFirst ? curGem.ConnectionGem : curGem;
							// Diamond with Row: three row sweeps at the same latency, through X
							// and through X+1 and X-1. Only the outer two pass maySelf, and
							// FlexLineFestroyer drops off-board starts.
							this.DestroyByCoordsRow(bg, xytarget.X, xytarget.Y, latency);
							this.DestroyByCoordsRow(bg, xytarget.X + 1, xytarget.Y, latency, true);
							this.DestroyByCoordsRow(bg, xytarget.X - 1, xytarget.Y, latency, true);
			
							curGem.ConnectionGem.SpecialSwapCalculated = true;
							curGem.SpecialSwapCalculated = true;
							curGem.ConnectionGem.VisualGType = curGem.ConnectionGem.GType;
						} else if (curGem.ConnectionGem != null && curGem.ConnectionGem.GType == GemTypes.Col
						           && !curGem.SpecialSwapCalculated) {
							var xytarget = curGem.IsFingerFirst ? curGem.ConnectionGem : curGem;
							// Diamond with Col: the same three-sweep pattern, offset along Y
							// instead.
							this.DestroyByCoordsCol(bg, xytarget.X, xytarget.Y, latency);
							this.DestroyByCoordsCol(bg, xytarget.X, xytarget.Y + 1, latency, true);
							this.DestroyByCoordsCol(bg, xytarget.X, xytarget.Y - 1, latency, true);
			
							curGem.ConnectionGem.SpecialSwapCalculated = true;
							curGem.SpecialSwapCalculated = true;
							curGem.ConnectionGem.VisualGType = curGem.ConnectionGem.GType;
						}
			
						if (!curGem.SpecialSwapCalculated) {
							if ((curGem.ConnectionGem != null && !curGem.ConnectionGem.SpecialSwapCalculated)
							    || curGem.ConnectionGem == null) {
								this.DestroyByDiamond(bg, x, y, latency + 1);
							}
						}
						break;
					// Cross3 skips the base match step and blasts its neighbourhood at the current
					// latency.
					case GemTypes.Cross3:
						this.DestroyByCross3(bg, x, y, latency);
						break;
					case GemTypes.MultiColor:
						// MultiColor fires one step later; what it clears depends on its swap
						// partner, see DestroyByMultiColor.
						this.DestroyByMultiColor(bg, x, y, latency + 1);
						break;
					// Each multi-layer chocolate loses one layer instead of being destroyed
					// outright.
					case GemTypes.Chocolate2:
					case GemTypes.Chocolate3:
					case GemTypes.Chocolate4:
					case GemTypes.Chocolate5:
					case GemTypes.Chocolate6:
					case GemTypes.Chocolate7:
						this.DestroyChocoMulti(curGem, latency);
						break;
					case GemTypes.PonchikDouble:
						this.DestroyPonchik2(curGem, latency);
						break;
					case GemTypes.BlockChest:
						this.DestroyBlockChest(curGem, latency);
						break;
					// Single-layer blockers and delivery items are just marked with their score.
					// Types not listed here get only the marking done above.
					case GemTypes.Chocolate:
					case GemTypes.Ponchik:
					case GemTypes.Delivery1:
					case GemTypes.Delivery2:
					case GemTypes.Delivery3:
					case GemTypes.Delivery4:
						this.DestroyGemNoRecursion(curGem, latency);
						break;
			}
        }

        /// <summary>
        /// Returns true when the gem's cell holds a blocker tile. The gem is then set to turn back
        /// into its own type and colour, so it stays in place, and its TypeOnDestroy and
        /// ColorOnDestroy are cleared so no type-based effect or colour counts. For gems that
        /// IsColorful reports true, the match around the cell is still resolved. The caller is
        /// expected to set MarkAsDestoyed itself.
        /// </summary>
        private bool DestroyOnIce(Gem[,] bg, Gem g, int latency)
        {
            var curTile = _gc.CurTiles[g.X, g.Y];
            if (!curTile.IsBlocker()) { return false; }

            g.MarkAsNewType = true;
            g.MarkAsNewColor = true;
            g.NewType = g.GType;
            g.NewColor = g.GColor;

            if (g.IsColorful()) {
                this.DestroyByCoordsBase(bg, g.X, g.Y, latency);
            }
            
            g.TypeOnDestroy = GemTypes.Nothing;
            g.ColorOnDestroy = GemColor.NoColor;
            return true;
        }

        /// <summary>
        /// Scans x-major and collects gems with AutoDestruct set. With onlyOne it returns a list
        /// holding just the first hit; with moveByPlayer only gems flagged MarkAsPlayerMove
        /// qualify. If nothing matches, it returns an empty list.
        /// </summary>
        public static List<Gem> FindAutoDestruct(Gem[,] bg, bool onlyOne = true, bool moveByPlayer = false)
        {
            List<Gem> res = new List<Gem>();
            for (int i = 0; i < bg.GetLength(0); i++) {
                for (int j = 0; j < bg.GetLength(1); j++) {
                    Gem cur = bg[i, j];
                    if (!cur.AutoDestruct) {
                        continue;
                    }
                    if (moveByPlayer) {
                        if (!cur.MarkAsPlayerMove) {
                            continue;
                        }
                    }
                    res.Add(cur);
                    if (onlyOne) {
                        return res;
                    }

                }
            }
            return res;
        }

        /// <summary>
        /// Returns the auto-destruct gems of the lowest pending queue, flagged MarkAsInSearch,
        /// followed by whatever BaseFindAlgV2 finds. Multicolor combos assign queue i / 3, so 7
        /// targets get queues 0,0,0,1,1,1,2 and this call picks the three with queue 0; higher
        /// queues come out on later calls, once those gems no longer have AutoDestruct set.
        /// </summary>
        public static List<Gem> TurnFindToDestroyV2(Gem[,] boardGems)
        {
            List<Gem> gems = new List<Gem>();
            int minQueue = BoardDestroy.MinAutoDestructQueue(boardGems); 
            // 100 is the "none found" value from MinAutoDestructQueue, so this skips the scan when
            // no auto-destruct gem exists.
            if (minQueue < 100) {
                int mapW = boardGems.GetLength(0);
                int mapH = boardGems.GetLength(1);
                for (int i = 0; i < mapW; i++) {
                    for (int j = 0; j < mapH; j++) {
                        var cur = boardGems[i, j];
                        if (cur.AutoDestruct && cur.AutoDestructQueue == minQueue) {
                            cur.MarkAsInSearch = true;
                            gems.Add(cur);
                        }
                    }
                }
            }
            // No de-duplication happens here, so a gem found both ways appears twice.
            gems.AddRange(BoardSearch.BaseFindAlgV2(boardGems));
            return gems;
        }

        /// <summary>
        /// Returns the smallest AutoDestructQueue among auto-destruct gems, or 100 when there are
        /// none; queues of 100 or more are never reported.
        /// </summary>
        public static int MinAutoDestructQueue(Gem[,] boardGems)
        {
            int minQueue = 100;
            int mapW = boardGems.GetLength(0);
            int mapH = boardGems.GetLength(1);
            for (int i = 0; i < mapW; i++) {
                for (int j = 0; j < mapH; j++) {
                    var cur = boardGems[i, j];
                    if (cur.AutoDestruct) {
                        if (cur.AutoDestructQueue < minQueue) {
                            minQueue = cur.AutoDestructQueue;
                        }
                    }
                }
            }
            return minQueue;
        }

        /// <summary>
        /// Picks the destroy mode for a single gem. An auto-destruct gem uses AutoDestroy, so it
        /// does not hit adjacent blockers, unless it is also a player-move gem, which forces Base.
        /// </summary>
        public void DestroyUsableNeighbors(Gem[,] bg, int x, int y, int latency)
        {
            GemTypeDestroy dt = GemTypeDestroy.Base;
            var g = bg[x, y];
            if (g.AutoDestruct) {
                dt = GemTypeDestroy.AutoDestroy;
            }
            if (g.MarkAsPlayerMove) {
                dt = GemTypeDestroy.Base;
            }
            this.DestroyUsableNeighbors(bg, x, y, latency, dt);
        }

        /// <summary>
        /// Diamond blast area. A centre off the board, or one whose partner is a MultiColor, does
        /// nothing, because the multicolor handles that combo.
        /// </summary>
        private void DestroyByDiamond(Gem[,] bg, int x, int y, int latency)
        {
            if (x < 0 || y < 0 || x >= bg.GetLength(0) || y >= bg.GetLength(1)) {
                return;
            }

            if (bg[x, y].ConnectionGem != null && bg[x, y].ConnectionGem.GType == GemTypes.MultiColor) {
                return;
            }

            // The area is the union of the depth-1 Squad search and the depth-2 Cross search,
            // merged below with Contains so that no gem is listed twice.
            List<Gem> first = BoardSearch.GetNeighbors(bg,
                x,
                y,
                StructureSearch.Squad,
                false,
                1,
                false,
                GemColor.NoColor,
                null,
                false);

            List<Gem> second = BoardSearch.GetNeighbors(bg,
                x,
                y,
                StructureSearch.Cross,
                false,
                2,
                false,
                GemColor.NoColor,
                null,
                false);

            foreach (Gem g in second) {
                if (!first.Contains(g)) {
                    first.Add(g);
                }
            }

            List<Gem> secondClear = new List<Gem>();
            // The centre keeps any score it already has and only receives the Diamond score when
            // it has none.
            if (bg[x, y].ScoreForDestoy == 0) {
                bg[x, y].ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.Diamond);
            }

            foreach (Gem g in first) {
                // Gems that are already destroyed get the bomb score but no new timing or
                // recursion.
                if (g.MarkAsDestoyed) {
                    g.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.DiamondBomb);
                    continue;
                }
                secondClear.Add(g);
            }			
            foreach (Gem g in secondClear) {
                // Timing grows with Chebyshev distance from the centre. With latency 4, a gem at
                // (x+2, y) goes at 6 and one at (x+1, y-1) at 5, so the blast ripples outward.
                g.DestroyTime = latency + Mathf.Max(Mathf.Abs(g.X - x), Mathf.Abs(g.Y - y));
                g.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.DiamondBomb);
                g.InitiatorOfDestroy = GemTypes.Nothing;
            }
            // The remaining gems re-enter the hub in Line mode, each at its own DestroyTime, so
            // specials caught here fire in turn.
            this.ToDestroy(bg, secondClear);
        }

        /// <summary>
        /// Same flow as DestroyByDiamond, but over the depth-1 Cross search only. Hit gems are
        /// tagged with Cross3 as their initiator, and there is no bounds or MultiColor-partner
        /// check.
        /// </summary>
        private void DestroyByCross3(Gem[,] bg, int x, int y, int latency)
        {
            List<Gem> first = BoardSearch.GetNeighbors(bg,
                x,
                y,
                StructureSearch.Cross,
                false,
                1,
                false,
                GemColor.NoColor,
                null,
                false);
            List<Gem> secondClear = new List<Gem>();
          
            if (bg[x, y].ScoreForDestoy == 0) {
                bg[x, y].ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.Diamond);
            }
            
            foreach (Gem g in first) {
                if (g.MarkAsDestoyed) {
                    g.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.DiamondBomb);
                    continue;
                }
                secondClear.Add(g);
            }
            foreach (Gem g in secondClear) {
                g.DestroyTime = latency + Mathf.Max(Mathf.Abs(g.X - x), Mathf.Abs(g.Y - y));
                g.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.DiamondBomb);
                g.InitiatorOfDestroy = GemTypes.Cross3;
            }
            this.ToDestroy(bg, secondClear);
        }

        /// <summary>
        /// Marks a gem without recursion, choosing the score by type: chocolate and donut get their
        /// own scores and everything else gets LineDestoy. Layered types and chests go to their own
        /// handlers and return early.
        /// </summary>
        private void DestroyGemNoRecursion(Gem g, int latency)
        {
            DestroyScoreType scoreBonus = DestroyScoreType.LineDestoy;
            switch(g.GType) {
                case GemTypes.Chocolate: 
                    scoreBonus = DestroyScoreType.Chocolate;
                    break;
                case GemTypes.Chocolate2: 
                case GemTypes.Chocolate3: 
                case GemTypes.Chocolate4: 
                case GemTypes.Chocolate5: 
                case GemTypes.Chocolate6: 
                case GemTypes.Chocolate7: 
                    this.DestroyChocoMulti(g, latency);
                    return;
                case GemTypes.PonchikDouble:
                    this.DestroyPonchik2(g, latency);
                    return;
                case GemTypes.BlockChest:
                    this.DestroyBlockChest(g, latency);
                    return;
                case GemTypes.Ponchik:
                    scoreBonus = DestroyScoreType.Pon4ik;
                    break;
            }
            this.DestroyGemNoRecursion(g, latency, scoreBonus);
        }

        /// <summary>
        /// Chest contents are keyed by X * 10000 + Y; for example, (3,7) gives 30007. Keys stay
        /// unique only while Y is below 10000.
        /// </summary>
        private void DestroyBlockChest(Gem g, int latency)
        {
            int hash = g.X * 10000 + g.Y;
            if (_gc.GemsInChests.ContainsKey(hash)) {
                // A chest holding a gem turns into that gem's type, colour and timer, while
                // TypeOnDestroy stays BlockChest, so the chest is what gets reported destroyed. An
                // empty chest is simply destroyed.
                Gem gCont = _gc.GemsInChests[hash];
                g.MarkAsNewType = true;
                g.MarkAsNewColor = true;
                g.NewType = gCont.GType;
                g.NewColor = gCont.GColor;
                g.Timer = gCont.Timer;
                g.TypeOnDestroy = GemTypes.BlockChest;
                g.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.BlockChest);
                g.DestroyTime = latency;
                g.MarkAsDestoyed = true;
            } else {
                DestroyScoreType bonusScore = DestroyScoreType.BlockChest;
                DestroyGemNoRecursion(g, latency, bonusScore);
            }
        }

        /// <summary>
        /// Steps the gem one entry back along Gem.ChocolateLine, the chain of chocolate layer
        /// types. This relies on each layered type having a predecessor in that array, since index
        /// q - 1 is read.
        /// </summary>
        private void DestroyChocoMulti(Gem g, int latency)
        {
            g.MarkAsNewType = true;
            for (int q = 0; q < Gem.ChocolateLine.Length; q++) {
                if (Gem.ChocolateLine[q] == g.GType) {
                    g.NewType = Gem.ChocolateLine[q - 1];
                    g.TypeOnDestroy = GemTypes.Chocolate;
                    break;
                }
            }
            g.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.ChocolateDouble);
            g.ColorOnDestroy = GemColor.NoColor;
            g.DestroyTime = latency;
            g.MarkAsDestoyed = true;
        }

        /// <summary>
        /// A double donut drops to a single Ponchik, and that loss is reported as a Ponchik
        /// destroyed.
        /// </summary>
        private void DestroyPonchik2(Gem g, int latency)
        {
            g.MarkAsNewType = true;
            g.NewType = GemTypes.Ponchik;
            g.TypeOnDestroy = GemTypes.Ponchik;
            g.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.PonchikDouble);
            g.ColorOnDestroy = GemColor.NoColor;
            g.DestroyTime = latency;
            g.MarkAsDestoyed = true;
        }

        /// <summary>
        /// The common final marking: score by dt, and the gem's current type and colour as what was
        /// destroyed, at the given latency.
        /// </summary>
        private void DestroyGemNoRecursion(Gem g, int latency, DestroyScoreType dt)
        {
            g.ScoreForDestoy = _gc.GetScoreForDestroy(dt);
            g.TypeOnDestroy = g.GType;
            g.ColorOnDestroy = g.GColor;
            g.MarkAsDestoyed = true;
            g.DestroyTime = latency;
        }

        /// <summary>
        /// Walks outward from (x, y) in the four directions for at most depth - 1 cells each, and
        /// stops at the first cell that HaveUsableNeighbors rejects. With the default depth of 5,
        /// each list holds 0 to 4 gems, ordered from nearest to farthest.
        /// </summary>
        private static void UsableNeighbors(Gem[,] bg, int x, int y, out List<Gem> rowListLeft,
            out List<Gem> rowListRight, out List<Gem> colListTop, out List<Gem> colListDown, int depth = 5)
        {
            rowListLeft = new List<Gem>();
            for (int i = 1; i < depth; i++) {
                if (BoardMathController.HaveUsableNeighbors(bg, bg[x, y], x - i, y)) {
                    rowListLeft.Add(bg[x - i, y]);
                } else {
                    break;
                }
            }
            rowListRight = new List<Gem>();
            for (int i = 1; i < depth; i++) {
                if (BoardMathController.HaveUsableNeighbors(bg, bg[x, y], x + i, y)) {
                    rowListRight.Add(bg[x + i, y]);
                } else {
                    break;
                }
            }

            colListTop = new List<Gem>();
            for (int i = 1; i < depth; i++) {
                if (BoardMathController.HaveUsableNeighbors(bg, bg[x, y], x, y - i)) {
                    colListTop.Add(bg[x, y - i]);
                } else {
                    break;
                }
            }

            colListDown = new List<Gem>();
            for (int i = 1; i < depth; i++) {
                if (BoardMathController.HaveUsableNeighbors(bg, bg[x, y], x, y + i)) {
                    colListDown.Add(bg[x, y + i]);
                } else {
                    break;
                }
            }
        }

        /// <summary>
        /// Resolves the plain match through (x, y). It decides whether a special gem is created and
        /// then recursively destroys every matched gem. The centre gem itself is not marked here;
        /// the caller has already done that.
        /// </summary>
        private void DestroyByCoordsBase(Gem[,] bg, int x, int y, int latency, int depth = 5)
        {
            List<Gem> rowListLeft;
            List<Gem> rowListRight;
            List<Gem> colListTop;
            List<Gem> colListDown;
            UsableNeighbors(bg, x, y, out rowListLeft, out rowListRight, out colListTop, out colListDown, depth);
            if (rowListLeft.Count == 0 && rowListRight.Count == 0 && colListTop.Count == 0 && colListDown.Count == 0) {
                return;
            }
            // An axis counts only with at least two other gems, meaning three in a line including
            // the centre; shorter arms are discarded.
            if (rowListLeft.Count + rowListRight.Count < 2) {
                rowListLeft.Clear();
                rowListRight.Clear();
            }
            if (colListTop.Count + colListDown.Count < 2) {
                colListTop.Clear();
                colListDown.Clear();
            }

            List<Gem> rowClear = new List<Gem>();
            rowClear.AddRange(rowListLeft);
            rowClear.AddRange(rowListRight);
            List<Gem> colClear = new List<Gem>();
            colClear.AddRange(colListTop);
            colClear.AddRange(colListDown);
            if (rowClear.Count >= 2 || colClear.Count >= 2) {
                // A position already set to become a new type is left alone, so overlapping
                // matches create only one special there.
                Gem posForSpecGem = BoardMathController.GetPositionForSpecialGem(bg[x, y], rowClear, colClear);
                if (!posForSpecGem.MarkAsNewType) {
                    // Four others on an axis means five in a line, which creates a MultiColor.
                    if (rowClear.Count == 4 || colClear.Count == 4) {
                        posForSpecGem.MarkAsNewType = true;
                        posForSpecGem.MarkAsNewColor = true;

                        posForSpecGem.NewColor = GemColor.NoColor;
                        posForSpecGem.NewType = GemTypes.MultiColor;
                        posForSpecGem.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.FiveInLine);
                    } else if (rowClear.Count > 1 && colClear.Count > 1) {
                        posForSpecGem.MarkAsNewType = true;
                        int counter = 0;
                        if (rowListLeft.Count > 1) {
                            counter++;
                        }
                        if (rowListRight.Count > 1) {
                            counter++;
                        }
                        if (colListTop.Count > 1) {
                            counter++;
                        }
                        if (colListDown.Count > 1) {
                            counter++;
                        }
                        if (counter > 1) {
                            posForSpecGem.NewType = GemTypes.Diamond;
                            posForSpecGem.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.L);
                        } else {
                            posForSpecGem.NewType = GemTypes.Diag;
                            posForSpecGem.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.T);
                        }
                    } else if (rowClear.Count > 2 || colClear.Count > 2) {
                        posForSpecGem.MarkAsNewType = true;

                        posForSpecGem.NewType = ((EcRandom.Range(0, 2) == 0) ? GemTypes.Col :
                                                                                    GemTypes.Row);
                        posForSpecGem.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.FourInLine);
                    } else if (rowClear.Count == 2 || colClear.Count == 2) {
                        posForSpecGem.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.ThreeInLine);
                    }					
                }
            }

            // Each matched gem re-enters the hub in Base mode at the same latency, which marks it,
            // hits adjacent blockers and fires it if it is special.
            foreach (Gem g in rowClear) {
                g.InitiatorOfDestroy = GemTypes.Nothing;
                this.DestroyUsableNeighbors(bg, g.X, g.Y, latency, GemTypeDestroy.Base);
            }
            foreach (Gem g in colClear) {
                g.InitiatorOfDestroy = GemTypes.Nothing;
                this.DestroyUsableNeighbors(bg, g.X, g.Y, latency, GemTypeDestroy.Base);
            }
        }

        private void DestroyByCoordsRow(Gem[,] bg, int x, int y, int latency, bool maySelf = false)
        {
            // Row sweep whose depth is the board size along dimension 1.
            this.FlexLineFestroyer(bg, x, y, latency, StructureSearch.Row, bg.GetLength(1), maySelf);
        }

        private void DestroyByCoordsCol(Gem[,] bg, int x, int y, int latency, bool maySelf = false)
        {
            // Column sweep whose depth is the board size along dimension 0.
            this.FlexLineFestroyer(bg, x, y, latency, StructureSearch.Col, bg.GetLength(0), maySelf);
        }

        private void DestroyByCoordsDiag(Gem[,] bg, int x, int y, int latency, bool maySelf = false)
        {
            // Diagonal sweep deep enough to span the larger board dimension.
            this.FlexLineFestroyer(bg, x, y, latency, StructureSearch.Diag, Mathf.Max(bg.GetLength(0), bg.GetLength(1)), maySelf);
        }

        /// <summary>
        /// Shared line sweep. It skips centres off the board and pairs with a MultiColor, then
        /// collects the line, staggers it and recurses. The maySelf flag is passed inverted as the
        /// search's last argument.
        /// </summary>
        private void FlexLineFestroyer(Gem[,] bg, int x, int y, int latency, StructureSearch search, int deep, bool maySelf)
        {
            if (x < 0 || y < 0 || x >= bg.GetLength(0) || y >= bg.GetLength(1)) {
                return;
            }

            if (bg[x, y].ConnectionGem != null && bg[x, y].ConnectionGem.GType == GemTypes.MultiColor) {
                return;
            }

            List<Gem> minusScore = BoardSearch.GetNeighbors(bg, 
                x, y, search, false, deep, false,
                GemColor.NoColor, null, false, !maySelf);
            List<Gem> secondClear = new List<Gem>();
            // As in the other blasts, the centre only gets the line score when it has no score
            // yet.
            if (bg[x, y].ScoreForDestoy == 0) {
                bg[x, y].ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.LineDestoy);
            }
            foreach (Gem g in minusScore) {
                if (g.MarkAsDestoyed) {
                    g.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.LineDestoy);
                    continue;
                }
                secondClear.Add(g);                
            }
            foreach (Gem g in secondClear) {
                // The sweep starts one step after latency and moves out one step per cell. From
                // (2,5) at latency 3, a gem at (6,5) goes at 3 + 1 + 4 = 8.
                g.DestroyTime = latency + 1 + Mathf.Max(Mathf.Abs(g.X - x), Mathf.Abs(g.Y - y));
                g.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.LineDestoy);
                // Tags each hit gem with the special that hit it, taken from the search shape.
                // Shapes not listed are tagged Nothing.
                switch (search) {
                    default:
                        g.InitiatorOfDestroy = GemTypes.Nothing;
                        break;
                    case StructureSearch.Col:
                        g.InitiatorOfDestroy = GemTypes.Col;
                        break;
                    case StructureSearch.Cross:
                        g.InitiatorOfDestroy = GemTypes.Cross3;
                        break;
                    case StructureSearch.Diag:
                        g.InitiatorOfDestroy = GemTypes.Diag;
                        break;
                    case StructureSearch.Row:
                        g.InitiatorOfDestroy = GemTypes.Row;
                        break;
                }
            }
            this.ToDestroy(bg, secondClear);
        }

        /// <summary>
        /// With no partner, the multicolor picks a random adjacent gem and clears every gem of that
        /// gem's colour. If no candidate is adjacent, nothing happens.
        /// </summary>
        private void DestroyByMultiColor(Gem[,] bg, int x, int y, int latency)
        {
            bg[x, y].ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.MultiColar);
            Gem c;
            if (bg[x, y].ConnectionGem == null) {
                List<Gem> simpls = BoardSearch.GetNeighbors(bg, x, y, StructureSearch.Cross, false, 1, true, GemColor.NoColor, null, true);
                if (simpls.Count == 0) {
                    return;
                }
                // UnityEngine.Random.Range with int arguments excludes the upper bound, so any
                // index into simpls can be chosen.
                c = simpls[Random.Range(0, simpls.Count)];
                MultiColorBaseDestroy(bg, latency, c);
                this.MulticolorExplozions++;
            } else {
                List<CoordinatsPair> list = new List<CoordinatsPair>();

                // Swapped with another MultiColor, it clears the whole board.
                c = bg[x, y].ConnectionGem;
                if (c.GType == GemTypes.MultiColor) {
                    MultiColorAllDestroy(bg, latency);
                    c.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.MultiColarBase);
                } else if (c.IsSpecial()) {
                    List<Gem> simpls = BoardSearch.GetNeighbors(bg, c.X, c.Y, 
                        StructureSearch.Squad, true, Mathf.Max(bg.GetLength(0), bg.GetLength(1)), true, c.GColor, null, true);
                    c.IsFirstMulticolor = true;
                    c.DestroyTime = latency;
                    // The conversion is delayed by the target count plus 5; for example, 12
                    // targets start at latency + 17.
                    int delay = simpls.Count + 5;
                    CoordinatsPair cp = new CoordinatsPair(0, 0);

                    for (int i = 0; i < simpls.Count; i++) {
                        Gem g = simpls[i];
                        g.MarkAsDestoyed = true;
                        g.MarkAsNewType = true;
                        g.DestroyTime = latency + delay;
                        if (c.GType == GemTypes.Diamond) {
                            cp.X = g.X;
                            cp.Y = g.Y;
                            list.Add(cp);
                            g.InitiatorOfDestroy = GemTypes.MultiColor;
                            g.NewType = GemTypes.Cross3;
                        } else {
                            cp.X = g.X;
                            cp.Y = g.Y;
                            list.Add(cp);
                            g.InitiatorOfDestroy = GemTypes.MultiColor;
                            g.NewType = c.GType;
                        }
                        g.AutoDestruct = true;
                        // i / 3 puts targets 0-2 in queue 0, 3-5 in queue 1, and so on, which
                        // TurnFindToDestroyV2 consumes one queue at a time.
                        int q = i / 3;
                        g.AutoDestructQueue = q;
                    }
                    // The coordinates are stored under key Count + 1, and the partner records that
                    // key so the visual side can find its list.
                    BoardVisualController.Instance.MulticolorListContainer.Add(BoardVisualController.Instance.MulticolorListContainer.Count + 1, list);
                    c.FirstMulticolorNumber = BoardVisualController.Instance.MulticolorListContainer.Count;
                } else if (c.GType == GemTypes.Base || c.GType == GemTypes.Thief) {
                    MultiColorBaseDestroy(bg, latency, c);
                }
            }
        }

        /// <summary>
        /// Clears every gem of g's colour across the whole board. g goes at latency, and the rest
        /// go together at latency + count + 5. Each target re-enters the hub in MultiColor mode, so
        /// adjacent blockers are hit too.
        /// </summary>
        private void MultiColorBaseDestroy(Gem[,] bg, int latency, Gem g)
        {			
            List<Gem> simpls = BoardSearch.GetNeighbors(bg, g.X, g.Y, StructureSearch.Squad, true, 
                Mathf.Max(bg.GetLength(0), bg.GetLength(1)), true, g.GColor, null, true, false);
            g.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.MultiColarBase);
            int delay = simpls.Count + 5;
            g.DestroyTime = latency;
            g.IsFirstMulticolor = true;
            Debug.Log("MultiColorBaseDestroy " + simpls.Count + "; Gem: " + g.X + ":" + g.Y + "; latency: " + (latency + delay));
            List<CoordinatsPair> list = new List<CoordinatsPair>();
            foreach (Gem gem in simpls) {
                CoordinatsPair cp = new CoordinatsPair(0, 0);
                gem.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.MultiColarBase);
                gem.DestroyTime = latency + delay;
                gem.InitiatorOfDestroy = GemTypes.MultiColor;
                cp.X = gem.X;
                cp.Y = gem.Y;
                list.Add(cp);
                this.DestroyUsableNeighbors(bg, gem.X, gem.Y, latency + delay, GemTypeDestroy.MultiColor);
            }
            // Like the special-swap branch, the target coordinates are registered under key Count
            // + 1, and g keeps that key in FirstMulticolorNumber.
            BoardVisualController.Instance.MulticolorListContainer.Add(BoardVisualController.Instance.MulticolorListContainer.Count + 1, list);
            g.FirstMulticolorNumber = BoardVisualController.Instance.MulticolorListContainer.Count;
            g.InitiatorOfDestroy = GemTypes.Nothing;
        }

        /// <summary>
        /// The double multicolor search covers the whole board from (0,0) with no colour filter,
        /// and destroys each gem at the same latency in MultiColor mode.
        /// </summary>
        private void MultiColorAllDestroy(Gem[,] bg, int latency)
        {			
            List<Gem> simpls = BoardSearch.GetNeighbors(bg, 0, 0, StructureSearch.Squad, true, 
                Mathf.Max(bg.GetLength(0), bg.GetLength(1)), true, GemColor.NoColor, null, true, false);
            foreach (Gem gem in simpls) {
                gem.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.MultiColarBase);
                this.DestroyUsableNeighbors(bg, gem.X, gem.Y, latency, GemTypeDestroy.MultiColor);
            }
        }

        /// <summary>
        /// Feeds pre-timed gems back into the hub, using each gem's own DestroyTime as its latency.
        /// The default Line mode means they do not hit adjacent blockers.
        /// </summary>
        private void ToDestroy(Gem[,] bg, List<Gem> gems, GemTypeDestroy type = GemTypeDestroy.Line)
        {
            foreach (Gem gem in gems) {
                this.DestroyUsableNeighbors(bg, gem.X, gem.Y, gem.DestroyTime, type);
            }
        }
    }
}
