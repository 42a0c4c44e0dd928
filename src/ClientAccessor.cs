namespace Renbedor.DevTools.Classes
{
	/// <summary>
	/// Provides access to a client instance.
	/// </summary>
	public class ClientAccessor
	{
		protected Client Client { get; }

		/// <summary>
		/// Initializes a new <see cref="ClientAccessor"/> instance.
		/// </summary>
		public ClientAccessor(Client client)
		{
			this.Client = client;
		}
	}
}
