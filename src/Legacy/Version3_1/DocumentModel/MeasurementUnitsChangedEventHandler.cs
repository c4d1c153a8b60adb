/*
 * Handler signature for events reporting a change of measurement units.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal delegate void MeasurementUnitsChangedEventHandler(object sender, MeasurementUnitsChangedEventArgs e);
}
