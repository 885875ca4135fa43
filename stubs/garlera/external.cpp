// Plain stand-in of the native Garlera engine (libgarlera155), which can't be had here.
// External functions, their arguments objects, attributes and evaluation points.
#include "engine.h"

namespace hx {

struct Arguments { std::vector<Val> values; };

static EvalPoint* findPoint(Node& f, const std::vector<Val>& args)
{
    for (auto& p : f.points) {
        if (p->args.size() != args.size()) continue;
        bool same = true;
        for (size_t k = 0; k < args.size() && same; ++k) same = sameValue(p->args[k], args[k]);
        if (same) return p.get();
    }
    return nullptr;
}

static Val pointValue(EvalPoint& p)
{
    if (p.ret.t != T_ARR) return p.ret;
    Val v;
    v.t = T_ARR;
    v.a = std::make_shared<ArrayObj>(*p.retArray);
    return v;
}

Val callExternal(Optimizer& opt, int funcId, const std::vector<Val>& args)
{
    Node& f = opt.node(funcId);
    ExtFunction& e = *f.ext;
    Attrs& attrs = *f.attrs;
    if (!e.intHook && !e.dblHook && !e.arrHook) return Val();   // released by hxm_optimizer_reset
    bool surrogate = attrs.i("surrogateEnabled") != 0;
    if (surrogate) {
        if (EvalPoint* known = findPoint(f, args)) return pointValue(*known);
        int64_t limit = attrs.i("evaluationLimit");
        if (limit > 0 && e.newCalls >= limit) return Val();
    }
    Arguments arguments{args};
    Val result;
    if (e.kind == T_INT) {
        result = Val::Int(e.intHook(&opt, &arguments, e.userData));
    } else if (e.kind == T_DBL) {
        double d = e.dblHook(&opt, &arguments, e.userData);
        result = std::isnan(d) && !attrs.i("nanable") ? Val::Dbl(0) : Val::Dbl(d);
    } else {
        result.t = T_ARR;
        result.a = std::make_shared<ArrayObj>();
        e.arrHook(&opt, &arguments, result.a.get(), e.userData);
    }
    if (interruptPending()) return Val();
    if (surrogate) {
        ++e.newCalls;
        auto point = std::make_unique<EvalPoint>();
        for (auto& a : args) point->args.push_back(a.t == T_BOOL ? Val::Int(a.i) : a);
        point->ret = result;
        if (result.t == T_ARR) *point->retArray = *result.a;
        f.points.push_back(std::move(point));
    }
    return result;
}

} // namespace hx

using namespace hx;

static int createExternal(void* o, int kind, bool arrayOfDoubles, IntNativeFunctionHook i, DoubleNativeFunctionHook d,
                          DoubleNativeGradientHook g, ArrayNativeFunctionHook a, void* userData)
{
    Optimizer* opt = optimizer(o);
    opt->checkOpen();
    if (!i && !d && !a) fail(ERR_API, "Null external function");
    Node n;
    n.op = O_EXTFUN;
    n.ext = std::make_shared<ExtFunction>();
    n.ext->kind = kind;
    n.ext->arrayOfDoubles = arrayOfDoubles;
    n.ext->intHook = i;
    n.ext->dblHook = d;
    n.ext->gradHook = g;
    n.ext->arrHook = a;
    n.ext->userData = userData;
    n.attrs = std::make_unique<Attrs>();
    n.attrs->define("intLowerBound", A_LONG, INT64_MIN);
    n.attrs->define("intUpperBound", A_LONG, INT64_MAX);
    n.attrs->define("doubleLowerBound", A_DOUBLE, 0, -INFINITY);
    n.attrs->define("doubleUpperBound", A_DOUBLE, 0, INFINITY);
    n.attrs->define("nanable", A_BOOL, 0);
    n.attrs->define("surrogateEnabled", A_BOOL, 0);
    n.attrs->define("evaluationLimit", A_INT, 0);
    opt->nodes.push_back(std::move(n));
    return (int) opt->nodes.size() - 1;
}

HX_API int hx_create_int_external_function(void* o, IntNativeFunctionHook f, void* u)
{
    return GUARD(return createExternal(o, T_INT, false, f, nullptr, nullptr, nullptr, u););
}
HX_API int hx_create_double_external_function(void* o, DoubleNativeFunctionHook f, void* u)
{
    return GUARD(return createExternal(o, T_DBL, false, nullptr, f, nullptr, nullptr, u););
}
HX_API int hx_create_double_external_function_with_gradient(void* o, DoubleNativeFunctionHook f, DoubleNativeGradientHook g, void* u)
{
    return GUARD(return createExternal(o, T_DBL, false, nullptr, f, g, nullptr, u););
}
HX_API int hx_create_int_array_external_function(void* o, ArrayNativeFunctionHook f, void* u)
{
    return GUARD(return createExternal(o, T_ARR, false, nullptr, nullptr, nullptr, f, u););
}
HX_API int hx_create_double_array_external_function(void* o, ArrayNativeFunctionHook f, void* u)
{
    return GUARD(return createExternal(o, T_ARR, true, nullptr, nullptr, nullptr, f, u););
}

static Node& externalNode(void* o, int id)
{
    Node& n = optimizer(o)->node(id);
    if (n.op != O_EXTFUN) fail(ERR_API, "Expression #" + std::to_string(id) + " is not an external function");
    return n;
}

HX_API void* hx_expr_attrs(void* o, int id) { return GUARD(return (void*) externalNode(o, id).attrs.get();); }

// ---------------------------------------------------------------- arguments

static const Val& argument(void* a, int pos)
{
    if (!a) fail(ERR_API, "Null arguments");
    auto& values = static_cast<Arguments*>(a)->values;
    if (pos < 0 || pos >= (int) values.size())
        fail(ERR_API, "Argument " + std::to_string(pos) + " out of range [0, " + std::to_string(values.size()) + ")");
    return values[pos];
}

static const Val& typedArgument(void* a, int pos, int type)
{
    const Val& v = argument(a, pos);
    if (!v.is(type)) fail(ERR_API, "Argument " + std::to_string(pos) + " has another type");
    return v;
}

HX_API int hx_arguments_count(void* a) { return GUARD(if (!a) fail(ERR_API, "Null arguments"); return (int) static_cast<Arguments*>(a)->values.size();); }
HX_API int hx_arguments_type(void* a, int pos) { return GUARD(return argument(a, pos).t;); }
HX_API bool hx_arguments_is_undefined(void* a, int pos) { return GUARD(return argument(a, pos).undef();); }
HX_API int64_t hx_arguments_get_int(void* a, int pos) { return GUARD(return typedArgument(a, pos, T_INT).i;); }
HX_API double hx_arguments_get_double(void* a, int pos) { return GUARD(return typedArgument(a, pos, T_DBL).num();); }
HX_API HxInterval hx_arguments_get_interval(void* a, int pos) { return GUARD(return typedArgument(a, pos, T_ITV).iv;); }
HX_API void* hx_arguments_get_array(void* a, int pos) { return GUARD(return (void*) typedArgument(a, pos, T_ARR).a.get();); }
HX_API void* hx_arguments_get_collection(void* a, int pos) { return GUARD(return (void*) typedArgument(a, pos, T_COLL).c.get();); }

// ---------------------------------------------------------------- evaluation points

static EvalPoint& point(void* p)
{
    if (!p) fail(ERR_API, "Null evaluation point");
    return *static_cast<EvalPoint*>(p);
}

HX_API void* hx_create_evaluation_point(void* o, int funcId)
{
    return GUARD(Node& f = externalNode(o, funcId);
                 auto p = std::make_unique<EvalPoint>();
                 p->ret.t = f.ext->kind;
                 if (f.ext->kind == T_ARR) p->ret.a = p->retArray;
                 f.points.push_back(std::move(p));
                 return (void*) f.points.back().get(););
}

HX_API int hx_nb_evaluation_points(void* o, int funcId) { return GUARD(return (int) externalNode(o, funcId).points.size();); }

HX_API void* hx_evaluation_point(void* o, int funcId, int pos)
{
    return GUARD(Node& f = externalNode(o, funcId);
                 if (pos < 0 || pos >= (int) f.points.size()) fail(ERR_API, "Evaluation point " + std::to_string(pos) + " out of range");
                 return (void*) f.points[pos].get(););
}

static EvalPoint& returning(void* p, int type, bool reading = false)
{
    EvalPoint& e = point(p);
    if (e.ret.t != type && !(reading && type == T_DBL && e.ret.t == T_INT)) fail(ERR_API, "The function returns another type");
    return e;
}

HX_API int hx_evaluation_point_return_type(void* p) { return GUARD(return point(p).ret.t;); }
HX_API int64_t hx_evaluation_point_int_return_value(void* p) { return GUARD(return returning(p, T_INT).ret.i;); }
HX_API double hx_evaluation_point_double_return_value(void* p) { return GUARD(return returning(p, T_DBL, true).ret.num();); }
HX_API void* hx_evaluation_point_array_return_value(void* p) { return GUARD(return (void*) returning(p, T_ARR).retArray.get();); }
HX_API void hx_evaluation_point_set_int_return_value(void* p, int64_t v) { GUARD(returning(p, T_INT).ret.i = v;); }
HX_API void hx_evaluation_point_set_double_return_value(void* p, double v) { GUARD(returning(p, T_DBL).ret.d = v;); }

template <class T>
static void setArrayReturn(void* p, const T* values, int size, bool isDouble)
{
    EvalPoint& e = returning(p, T_ARR);
    if (size < 0 || (size > 0 && !values)) fail(ERR_API, "Invalid values");
    e.retArray->items.clear();
    for (int k = 0; k < size; ++k) e.retArray->items.push_back(isDouble ? Val::Dbl((double) values[k]) : Val::Int((int64_t) values[k]));
}

HX_API void hx_evaluation_point_set_int_array_return_value(void* p, const int64_t* v, int n) { GUARD(setArrayReturn(p, v, n, false);); }
HX_API void hx_evaluation_point_set_double_array_return_value(void* p, const double* v, int n) { GUARD(setArrayReturn(p, v, n, true);); }

static Val& pointArgument(void* p, int pos)
{
    EvalPoint& e = point(p);
    if (pos < 0 || pos >= (int) e.args.size())
        fail(ERR_API, "Argument " + std::to_string(pos) + " out of range [0, " + std::to_string(e.args.size()) + ")");
    return e.args[pos];
}

HX_API int hx_evaluation_point_nbArguments(void* p) { return GUARD(return (int) point(p).args.size();); }
HX_API int hx_evaluation_point_argument_type(void* p, int pos) { return GUARD(return pointArgument(p, pos).t;); }
HX_API int64_t hx_evaluation_point_int_argument(void* p, int pos) { return GUARD(return (int64_t) pointArgument(p, pos).num();); }
HX_API double hx_evaluation_point_double_argument(void* p, int pos) { return GUARD(return pointArgument(p, pos).num();); }
HX_API void hx_evaluation_point_set_int_argument(void* p, int pos, int64_t v) { GUARD(pointArgument(p, pos) = Val::Int(v);); }
HX_API void hx_evaluation_point_set_double_argument(void* p, int pos, double v) { GUARD(pointArgument(p, pos) = Val::Dbl(v);); }
HX_API void hx_evaluation_point_add_int_argument(void* p, int64_t v) { GUARD(point(p).args.push_back(Val::Int(v));); }
HX_API void hx_evaluation_point_add_double_argument(void* p, double v) { GUARD(point(p).args.push_back(Val::Dbl(v));); }
