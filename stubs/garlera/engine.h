// Plain stand-in of the native Garlera engine (libgarlera155), which can't be had here.
// It is not a solver: it stores what the C# library gives it, evaluates models, runs a plain
// random local search, and reports errors through the exception hook. Shared declarations.
#pragma once

#include <chrono>
#include <cmath>
#include <cstdint>
#include <functional>
#include <map>
#include <memory>
#include <random>
#include <set>
#include <string>
#include <type_traits>
#include <vector>

#define HX_API extern "C" __attribute__((visibility("default")))

extern "C" {
struct HxmData {
    union { int64_t intValue; double dblValue; void* refValue; };
    intptr_t type;
};
struct HxInterval { int64_t start; int64_t end; };

typedef void    (*ExceptionHook)(int errCode, const char* msg, const char* fileName,
                                 const char* funcName, int lineNo, void* externalData, void* userData);
typedef void    (*CallbackHook)(void* optimizer, int type, void* userData);
typedef void    (*LogWriterHook)(void* optimizer, const char* message, int length, void* userData);
typedef int64_t (*IntNativeFunctionHook)(void* optimizer, void* arguments, void* userData);
typedef double  (*DoubleNativeFunctionHook)(void* optimizer, void* arguments, void* userData);
typedef void    (*DoubleNativeGradientHook)(void* optimizer, void* arguments, void* result, void* userData);
typedef void    (*ArrayNativeFunctionHook)(void* optimizer, void* arguments, void* result, void* userData);
typedef void    (*StreamWriterHook)(void* modeler, const char* message, int length, void* userData);
typedef void    (*StreamFlusherHook)(void* modeler, void* userData);
typedef HxmData (*HxmFunctionHook)(void* modeler, const HxmData* args, int nbArgs, void* userData);
}

namespace hx {

// HxErrorCode
enum { ERR_API = 0, ERR_FILE = 1, ERR_MODEL = 2, ERR_CALLBACK = 3, ERR_INTERNAL = 6, ERR_MODELER = 7 };
// HxState
enum { ST_MODELING = 0, ST_RUNNING = 1, ST_STOPPED = 3 };
// HxValueType flags, also the kinds of evaluated values (0 is undefined)
enum { T_UNDEF = 0, T_BOOL = 1, T_INT = 2, T_DBL = 4, T_ARR = 8, T_COLL = 16, T_FUNC = 32, T_ITV = 64 };
// HxOperator
enum {
    O_BOOL, O_FLOAT, O_CONST, O_SUM, O_SUB, O_PROD, O_MAX, O_MIN, O_EQ, O_NEQ, O_GEQ, O_LEQ, O_GT, O_LT,
    O_IF, O_NOT, O_AND, O_OR, O_XOR, O_ABS, O_DIST, O_DIV, O_MOD, O_ARRAY, O_AT, O_SCALAR, O_CEIL,
    O_FLOOR, O_ROUND, O_SQRT, O_LOG, O_EXP, O_POW, O_COS, O_SIN, O_TAN, O_INT, O_PIECEWISE, O_LIST,
    O_COUNT, O_INDEXOF, O_PARTITION, O_DISJOINT, O_EXTFUN, O_CALL, O_LAMBDA, O_ARGUMENT, O_RANGE,
    O_CONTAINS, O_SET, O_DEPRECATED, O_COVER, O_FIND, O_SORT, O_INTERVAL, O_START, O_END, O_LENGTH,
    O_DISTINCT, O_INTERSECTION, O_HULL, O_STEPARRAY, O_CONSTARRAY, O_UNION, O_OPTINTERVAL, O_PRESENCE,
    O_COUNT_OF_OPERATORS
};
extern const char* const OPERATOR_NAMES[O_COUNT_OF_OPERATORS];

struct Error { int code; std::string msg; };
[[noreturn]] void fail(int code, const std::string& msg);

// Runs one exported call: a thrown Error is reported through the exception hook, then the
// interrupts raised by managed hooks during the call are delivered, and a neutral value returned.
void finishCall(const char* function, const Error* error);
extern thread_local int callDepth;
bool interruptPending();

template <class F>
auto guard(const char* function, F&& body) -> decltype(body())
{
    using R = decltype(body());
    ++callDepth;
    Error error{0, ""};
    bool failed = false;
    try {
        if constexpr (std::is_void_v<R>) {
            body();
            finishCall(function, nullptr);
            return;
        } else {
            R result = body();
            finishCall(function, nullptr);
            return result;
        }
    } catch (const Error& e) {
        error = e;
        failed = true;
    } catch (const std::exception& e) {
        error = Error{ERR_INTERNAL, e.what()};
        failed = true;
    } catch (...) {
        error = Error{ERR_INTERNAL, "unknown failure"};
        failed = true;
    }
    finishCall(function, failed ? &error : nullptr);
    if constexpr (!std::is_void_v<R>) return R{};
}
#define GUARD(...) ::hx::guard(__func__, [&]() { __VA_ARGS__ })

// Two-call string protocol: the length without terminator; a NUL only when it fits.
int outString(const std::string& text, char* buffer, int size);
std::string str(const char* text, const char* what);
std::string fmtDouble(double value);

// ---------------------------------------------------------------- attributes
enum { A_BOOL = 0, A_INT = 1, A_LONG = 2, A_DOUBLE = 3, A_STRING = 4 };
struct Attr { int type; int64_t i = 0; double d = 0; std::string s; bool null = true; bool readOnly = false; };
struct Attrs {
    std::map<std::string, Attr> values;
    std::vector<std::string> order;
    void define(const std::string& name, int type, int64_t i, double d = 0, bool readOnly = false);
    void defineString(const std::string& name, const char* value, bool readOnly = false);
    Attr& get(const char* name);
    Attr& set(const char* name);
    int64_t i(const char* name) { return get(name).i; }
    double d(const char* name) { return get(name).d; }
    std::string toString() const;
};

// ---------------------------------------------------------------- values
struct ArrayObj;
struct CollObj;
struct Val {
    int t = T_UNDEF;
    int64_t i = 0;
    double d = 0;
    HxInterval iv{0, -1};
    std::shared_ptr<ArrayObj> a;
    std::shared_ptr<CollObj> c;
    static Val Int(int64_t v, bool isBool = false) { Val r; r.t = isBool ? T_BOOL : T_INT; r.i = v; return r; }
    static Val Dbl(double v) { Val r; if (std::isnan(v)) return r; r.t = T_DBL; r.d = v; return r; }
    static Val Itv(HxInterval v) { Val r; r.t = T_ITV; r.iv = v; return r; }
    bool undef() const { return t == T_UNDEF; }
    bool numeric() const { return t == T_BOOL || t == T_INT || t == T_DBL; }
    double num() const { return t == T_DBL ? d : (double) i; }
    // Readable as the given HxValueType: a bool reads as an int, any number as a double.
    bool is(int type) const { return type == T_INT ? (t == T_INT || t == T_BOOL) : type == T_DBL ? numeric() : t == type; }
    std::string toString() const;
};
struct ArrayObj { std::vector<Val> items; int elemType() const; };
struct CollObj { std::vector<int64_t> items; bool isSet = false; bool contains(int64_t v) const; };
bool sameValue(const Val& a, const Val& b);

// ---------------------------------------------------------------- model
struct Optimizer;
struct ExtFunction {
    int kind = 0;                      // T_INT, T_DBL, or T_ARR with arrayOfDoubles
    bool arrayOfDoubles = false;
    IntNativeFunctionHook intHook = nullptr;
    DoubleNativeFunctionHook dblHook = nullptr;
    DoubleNativeGradientHook gradHook = nullptr;
    ArrayNativeFunctionHook arrHook = nullptr;
    void* userData = nullptr;
    int newCalls = 0;                  // calls at new points during the current solve
};
struct EvalPoint {
    std::vector<Val> args;             // T_INT or T_DBL
    Val ret;                           // T_INT, T_DBL or T_ARR
    std::shared_ptr<ArrayObj> retArray = std::make_shared<ArrayObj>();
};
struct Node {
    int op = O_CONST;
    std::vector<int> operands;
    Val constant;                      // Const and ConstArray
    std::string name;
    std::shared_ptr<ExtFunction> ext;
    std::unique_ptr<Attrs> attrs;      // external functions
    std::vector<std::unique_ptr<EvalPoint>> points;
};

struct Evaluator;
struct Solution {
    Optimizer* opt = nullptr;
    std::map<int, Val> decisions;                      // values set or found, by node id
    std::map<int, std::shared_ptr<CollObj>> decisionCollections;   // stable, edited in place
    std::unique_ptr<Evaluator> evaluator;              // values of every node, made on demand
    bool dirty = true;
    std::vector<std::shared_ptr<void>> kept;          // objects handed out, alive until deleted
    Evaluator& evaluate();
    const Val& value(int id);
    std::map<int, Val> allDecisions();
    void setDecision(int id, const Val& v);
    CollObj* decisionCollection(int id);
    void* keep(const Val& v);
    void clear();
};

struct Phase { Attrs attrs; };
struct Objective { int id; int direction; int64_t intThreshold = 0; double dblThreshold = NAN; };
struct CallbackEntry { int type; CallbackHook hook; void* userData; };

struct Optimizer {
    std::vector<Node> nodes;
    std::vector<int> constraints;
    std::vector<Objective> objectives;
    bool closed = false;
    int state = ST_MODELING;
    bool stopRequested = false;
    Attrs params;
    Attrs stats;
    std::vector<std::unique_ptr<Phase>> phases;
    Solution solution;
    LogWriterHook logWriter = nullptr;
    void* logUserData = nullptr;
    std::vector<CallbackEntry> callbacks;
    std::vector<int> iisCauses;

    Optimizer();
    Node& node(int id);
    void checkOpen();
    int addNode(int op, std::vector<int> operands = {});
    int valueType(int id);
    int elementType(int arrayId);
    std::string reference(int id);
    std::string exprToString(int id);
    std::vector<int> decisions();
    Objective& objective(int pos);
    void resetParams();
};
Optimizer* optimizer(void* pointer);
bool isDecisionOperator(int op);

// evaluation (eval.cpp): values of the nodes for one assignment of the decisions
typedef std::map<int, Val> Env;                        // lambda argument node id -> value
struct Evaluator {
    Optimizer& opt;
    std::map<int, Val> decisions;
    std::vector<Val> cache;
    std::vector<char> state;                           // 0 to do, 1 in progress, 2 done
    std::vector<char> argDependent;                    // 0 unknown, 1 no, 2 yes
    Evaluator(Optimizer& opt, std::map<int, Val> decisions);
    const Val& get(int id);
    Val eval(int id, const Env* env);
    Val compute(int id, const Env* env);
    Val call(const Val& function, const std::vector<Val>& args, const Env* env);
    bool dependsOnArgument(int id);
    double violation(int constraintId);
};
Val defaultDecisionValue(Optimizer& opt, int id);

// external functions (external.cpp)
Val callExternal(Optimizer& opt, int funcId, const std::vector<Val>& args);

} // namespace hx
