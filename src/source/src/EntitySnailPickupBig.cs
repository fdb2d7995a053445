/*
 * Works like the default snail pickup: a permitted player shift-interacts on the server, the snail
 * is replaced by one item, and the pickup is logged. Here the item given is the helix snail
 * variant. Any interaction that fails the claim, alive, server-side, mode, owner or shift-key test
 * goes to the base entity handling.
 */
using Vintagestory.API.Common;
using Vintagestory.API.Common.Entities;
using Vintagestory.API.MathTools;
using Vintagestory.API.Server;

namespace TheCrittersPackCore
{
    public class EntitySnailPickupBig : EntityAgent
    {
        public override void OnInteract(EntityAgent byEntity, ItemSlot slot, Vec3d hitPosition, EnumInteractMode mode)
        {
            // Only server-side, non-attack use on a live snail by a player with claim Use access
            // reaches the pickup; everything else keeps the default behaviour.
            if (!Api.World.Claims.TryAccess((byEntity as EntityPlayer).Player, Pos.AsBlockPos, EnumBlockAccessFlags.Use) || !this.Alive || World.Side == EnumAppSide.Client || mode == EnumInteractMode.Attack)
            {
                base.OnInteract(byEntity, slot, hitPosition, mode);
                return;
            }
              
            string ownerUid = WatchedAttributes.GetString("ownerUid", null);
            string playerUID = (byEntity as EntityPlayer)?.PlayerUID;
            // Requires a player, shift held, and an owner that is unset, empty or equal to this
            // player.
            if (playerUID != null && (ownerUid == null || ownerUid == "" || ownerUid == playerUID) && byEntity.Controls.ShiftKey)
            {
                ItemStack stack = new ItemStack(byEntity.World.GetItem(new AssetLocation("thecritterpack:snail-snail-helix")), 1);
                // If the item cannot go into the inventory, it is spawned at the snail's position
                // so it is never lost.
                if (!byEntity.TryGiveItemStack(stack))
                {
                    byEntity.World.SpawnItemEntity(stack, ServerPos.XYZ, null);
                }

                byEntity.World.Logger.Audit("{0} Took 1x{1} at {2}.",
                byEntity.GetName(),
                stack.Collectible.Code,
                ServerPos.AsBlockPos);
                // Removing the entity after handing out the item keeps the trade one snail for one
                // item.
                Die(EnumDespawnReason.Death, null);

                return;
            }

            base.OnInteract(byEntity, slot, hitPosition, mode);
        }
    }
}
