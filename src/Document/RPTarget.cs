/*
 * Read-only view of an interaction target that maps the target's kind onto RPTargetType and
 * exposes its page handle and hyperlink.
 */
using Quaratia.DocumentModel.Interaction;

namespace Quaratia.Document
{
    public class RPTarget : RPObject
    {
        internal RPTarget(InteractionTarget t)
            : base(t)
        {
        }

        public RPTargetType TargetType
        {
            get
            {
                var t = GetObjectTypedAs<InteractionTarget>();
                switch (t.TargetType)
                {
                    case InteractionTargetType.WebUrl:
                        return RPTargetType.WebUrl;
                    case InteractionTargetType.Page:
                        return RPTargetType.Page;
                    case InteractionTargetType.ReloadPage:
                        return RPTargetType.ReloadPage;
                    case InteractionTargetType.BackUrl:
                        return RPTargetType.BackUrl;
                    // Any kind without its own case falls back to WebUrl, so that result alone
                    // does not prove the target is a web link.
                    default:
                        return RPTargetType.WebUrl;
                }
            }
        }

        public RPPackageHandle TargetPageHandle
        {
            get
            {
                var t = GetObjectTypedAs<InteractionTarget>();
                // A handle is built whatever TargetType is, so check for Page before using it.
                return new RPPackageHandle(t.TargetPagePackageId);
            }
        }

        public string TargetUrl
        {
            get
            {
                var t = GetObjectTypedAs<InteractionTarget>();
                // The hyperlink is returned as stored, without checking TargetType.
                return t.Hyperlink;
            }
        }
    }
}
