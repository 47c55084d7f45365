namespace renraVia.org.JMController
{
	/// <summary>
	/// Status einer Message
	/// </summary>
	public enum MessageClass 
	{
        ///message wurde noch nicht klassifyziert
        NotClassifyed = 0,
        ///message wird als gut eingestuft
        Good,
        ///message kÃ¶nnte gut sein
        PossibleGood,
        ///klassifyer ist sich nicht sicher
        Uncertain,
        ///message kÃ¶nnte junk sein
        PossibleJunk,
        ///message ist junk
        Junk,
        ///message wurde noch nicht von einem controller bearbeitet
        NotReqognized,
        ///nutzer hat message falsch klassifyiert
        WrongClassifyed,
        /// <summary>
        /// Placeholder for "no value"; it sits after the real states so the numbering above stays
        /// unchanged.
        /// </summary>
        NULL,
        GOOD = Good, HAM = Good, CERTAIN_GOOD = Good, Normal = Good,
        PROBABLY_GOOD = PossibleGood, POSSIBLE_HAM = PossibleGood, PRESUMABLY_GOOD = PossibleGood,
        UNCERTAIN = Uncertain, UNCERTAIN_NEUTRAL = Uncertain, UNSURE = Uncertain,
        POSSIBLE_SPAM = PossibleJunk, PROBABLY_SPAM = PossibleJunk,
        JUNK = Junk, SPAM = Junk, CERTAIN_SPAM = Junk
	}
    /// <summary>
    /// RÃ¼ckgabewert von nutzerfragen
    /// </summary>
    public enum OpeningState
    {
        ///nutzer will weitermachen
        OK,
        ///nutzer bricht ab
        Abort,
        /// <summary>
        /// Placeholder for "no answer yet", kept last like MessageClass.NULL.
        /// </summary>
        NULL
    }
    /// <summary>
    /// Angabe, nach welchem Verfahren message classifyiert werden sollen
    /// </summary>
    public enum ClassifyMethod
    {
        /// <summary>
        /// message werden nur ge-parsed -> token in datenbank eingetragen
        /// </summary>
        PARSEONLY,
        /// <summary>
        /// message werden ge-parsed und mittels der Beyes Noise Reduction 
        /// klassifykiert.
        /// </summary>
        BNR,
        /// <summary>
        /// message werden sowohl mittels BNR als auch nach dem klassicshen
        /// Verfahren klassifyiert.
        /// </summary>
        FULL,
        HIGH = FULL, Check = FULL, Normal = PARSEONLY, ALLMESSAGES = PARSEONLY
	}
}
