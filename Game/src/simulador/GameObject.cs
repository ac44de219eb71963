namespace simulador
{
	/// <summary>
	/// Interfaz para los objetos del juego
	/// </summary>
	public interface GameObject
	{
		/// <summary>
		/// Read-only for callers. Implementers only expose the value.
		/// </summary>
		float ZIndex
		{
			get;
		}

		/// <summary>
		/// Actualizar el estado del gameobject
		/// </summary>
		void updateStatus(long turno);
	}
}
