/*
 * Base of a family of drag point records whose concrete type is chosen from the stream.
 * ReadAndCreate scans field headers for the first key 1, 2 or 3 and creates UIHighlightDragPoint,
 * WorldAbsoluteDragPoint or WorldBuildingDragPoint to match. It then rewinds and reads the whole
 * message into that instance. Each subclass keeps its fields in a nested message under its key,
 * and the base writes nothing itself.
 */
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class DragPoint : RakshaItem, DerivedRakshaItem
    {
        public DragPoint()
        {
        }

        public DragPoint(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // Keys 1–3 carry a nested message, which is read into this same object.
                    _input.ReadObject(this);
                    break;
                case 2:
                    _input.ReadObject(this);
                    break;
                case 3:
                    _input.ReadObject(this);
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public static DragPoint ReadAndCreate(ProtoInput _input)
        {
            ProtoInput.CheckpointItem checkpoint = _input.StartCheckPoint();
            DragPoint value = null;
            // Example: headers 7 then 2 skip key 7 and pick WorldAbsoluteDragPoint. A header of 0
            // ends the scan, and if no key 1–3 was seen, a plain DragPoint is used.
            while (value == null)
            {
                int key = _input.ReadFieldHeader();
                if (key == 0)
                {
                    break;
                }

                switch (key)
                {
                    case 1:
                        value = new UIHighlightDragPoint();
                        break;
                    case 2:
                        value = new WorldAbsoluteDragPoint();
                        break;
                    case 3:
                        value = new WorldBuildingDragPoint();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }

            if (value == null)
            {
                value = new DragPoint();
            }

            // The rewind is needed because the scan consumed headers. The chosen object then reads
            // from the start, so fields skipped during the scan still reach its ReadKey.
            _input.RestoreCheckpoint(checkpoint);
            _input.ReadObject(value);
            return value;
        }

        public override void Write(ProtoOutput _output)
        {
        }
        #region orm

        #endregion
    }
}
