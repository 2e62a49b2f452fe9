/*
 * Binds the generic ReactivePropertyDataContainer to MicroMessageModel as a concrete type.
 */
using Tools;

namespace MicroMessages
{
    public class MicroMessageModelDataContainer : ReactivePropertyDataContainer<MicroMessageModel> {}
}
