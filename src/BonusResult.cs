 /// <summary>
 /// Outcome of a bonus: neutral, completed, or failed.
 /// </summary>
 public enum BonusResult{
	Neutral,
	Complete,
	Fail
}
