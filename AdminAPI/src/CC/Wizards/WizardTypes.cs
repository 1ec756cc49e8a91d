namespace AdminAPI.CC.Wizards
{
	/// <summary>Buttons a wizard shows on its last page: Next/Cancel, or Save/Finish.</summary>
	public enum WizardButtons
	{
		NextCancel,
		SaveFinish
	}

	/// <summary>Called when an import has been saved to the database.</summary>
	public delegate void SaveDone(string[] messages);
}
