/*
 * This is implemented by content that accepts a Socialist target through SetTarget.
 */
using ixtador;

public interface IFlowerTabContent
{
	void SetTarget(Socialist target);
}
