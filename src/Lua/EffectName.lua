-- The names the battle numbers show for the effect (hit) types.
EffectName = {
  [3] = "Attack Up",
  [6] = "Burn",
  [7] = "Attack Down",
  [8] = "Poison",
  [9] = "Defense Up",
  [10] = "Defense Down",
  [11] = "Stun",
  [12] = "Shield",
  [15] = "Bleed",
  [16] = "Repair",
}
